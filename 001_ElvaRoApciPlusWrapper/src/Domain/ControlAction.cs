namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Members take the implicit values 0 to 3. An unset ControlAction is therefore
/// ReturnControlToNode, and reordering or inserting members changes every later value.
/// </summary>
public enum ControlAction
{
    /// <summary>
    /// Actuator control will end and return normal (usually ECU-controlled) operation.
    /// </summary>
    ReturnControlToNode,

    /// <summary>
    /// The ECU will drive the actuator to its idle or default state position.
    /// Actuator control will remain active until the state is changed by sending another control instruction such as <see cref="ControlAction.ReturnControlToNode"/>.
    /// </summary>
    ResetToDefault,

    /// <summary>
    /// This command may be issued in the middle of a dynamic control exercise to cause the actuator to remain at its current commanded position.
    /// </summary>
    FreezeCurrentState,

    /// <summary>
    /// This command may be issued in the middle of a dynamic control exercise usually following the receipt of a Freeze State indication from the reader after a short time.
    /// This will cause the actuator to change state a small amount. Subsequent commands from the reader may cause further movement of the actuator or freezing at the new actuator position.
    /// </summary>
    ShortTermAdjustment
}
