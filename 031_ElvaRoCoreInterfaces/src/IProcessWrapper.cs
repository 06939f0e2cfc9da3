using System;
using System.Diagnostics;

namespace ElvaRo.Core.Interfaces
{
    /// <summary>Wraps <see cref="System.Diagnostics.Process"/>.</summary>
    public interface IProcessWrapper : IDisposable
    {
        /// <summary>Gets the unique identifier for the associated process.</summary>
        int Id { get; }

        /// <summary>
        /// Gets the value that the associated process specified when it terminated.
        /// </summary>
        int ExitCode { get; }

        /// <summary>
        /// Gets a value indicating whether the associated process has been terminated.
        /// </summary>
        bool HasExited { get; }

        /// <summary>Immediately stops the associated process.</summary>
        void Kill();

        /// <summary>
        /// Instructs the <see cref="Process"/> component to wait indefinitely for the  associated
        /// process to exit.
        /// </summary>
        void WaitForExit();

        /// <summary>
        /// Reads all characters from the current position to the end of the <see cref="Process.StandardOutput"/> stream.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that contains all characters from the current position to the end of the
        /// <see cref="Process.StandardOutput"/> stream.
        /// </returns>
        string ReadStandardOutput();

        /// <summary>
        /// Reads all characters from the current position to the end of the <see cref="Process.StandardError"/> stream.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that contains all characters from the current position to the end of the
        /// <see cref="Process.StandardError"/> stream.
        /// </returns>
        string ReadStandardError();

        /// <summary>Returns an array of <see cref="Process"/> components that are associated
        /// with process resources on the local  computer, and that have the specified process
        /// name.</summary>
        /// <param name="processName">Specify the name of the process.</param>
        /// <returns>
        /// An array of <see cref="IProcessWrapper"/>s that represent all the <see cref="Process"/>
        /// components, running on the local computer, that have the same process name.
        /// </returns>
        IProcessWrapper[] GetProcessesByName(string processName);

        /// <summary>
        /// Starts a <see cref="Process"/> and returns a wrapper that allows redirected standard
        /// streams for input, output, and error.
        /// 
        /// Does not wait for the starting process to exit.
        /// </summary>
        /// <param name="startInfo"><see cref="ProcessStartInfo"/> to use to start the process.</param>
        /// <returns><see cref="IProcessWrapper"/>.</returns>
        IProcessWrapper Start(ProcessStartInfo startInfo);
    }
}
