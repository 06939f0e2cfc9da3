namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Torronix.ApciPlus.Architecture.Entities;

    /// <summary>
    /// Similar to the TestDtcFilter, but using the MSW part numbers as filter method.
    /// </summary>
    public class TestMswFilter : ITestFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestMswFilter"/> class.
        /// </summary>
        /// <param name="msws"></param>
        public TestMswFilter(IEnumerable<string> msws)
        {
            // The list is copied element by element, so later changes to the source sequence do
            // not reach this filter; a null sequence throws from AddRange.
            this.MainSoftwares.AddRange(msws);
        }

        /// <summary>
        /// Sets the main softwares.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        public void SetMainSoftwaresFromVehicle(IVehicle vehicle)
        {
            // Clearing first makes the vehicle the only source of part numbers; entries passed to
            // the constructor are dropped.
            this.MainSoftwares.Clear();
            foreach (INode node in vehicle.Nodes)
            {
                // One entry per node, so two nodes with the same part number give a duplicate
                // entry.
                this.MainSoftwares.Add(node.MswPartnumber);
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Explicit implementation lets callers holding a TestMswFilter get the typed Clone without
        /// a cast.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Creates a clone of this TestMswFilter.
        /// </summary>
        /// <returns>A newly instantiated clone</returns>
        public TestMswFilter Clone()
        {
            // The constructor copies the list, so the clone and this filter can be changed
            // independently.
            return new TestMswFilter(this.MainSoftwares);
        }

        #endregion ICloneable Members

        /// <summary>
        /// Gets the main softwares.
        /// </summary>
        /// <value>The main softwares.</value>
        public List<string> MainSoftwares { get; } = new List<string>();


        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override string ToString()
        {
            StringBuilder mswList = new StringBuilder();
            foreach (string msw in this.MainSoftwares)
            {
                // A comma goes only between entries, so an empty list prints as "TestMswFilter()".
                if (mswList.Length > 0)
                {
                    mswList.Append(',');
                }
                mswList.Append(msw);
            }
            return string.Format("{0}({1})", this.GetType().Name, mswList);
        }
    }
}
