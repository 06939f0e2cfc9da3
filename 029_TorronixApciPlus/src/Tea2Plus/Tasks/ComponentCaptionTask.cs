/*
 * Looks up display captions for the software, data and sub-hardware components of a TEA2+ node's
 * identification and writes them onto each component. Query builds one part-number filter from all
 * three component groups, asks the caption data source once, then walks the same groups to assign
 * the caption found for each part number. A node that is not TEA2+ gets an empty part-number list
 * and no assignment. A query or assignment failure is recorded in the identification's Exceptions
 * list instead of being thrown. A part number with no caption gets a logged exception set in place
 * of its caption.
 */
#pragma warning disable 1591
using Torronix.ApciPlus.Tea2Plus.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using cap = Torronix.ApciPlus.Tea2Plus.Entities.ApplicationComponent;
using Torronix.ApciPlus.Error;
using cpt = Torronix.ApciPlus.Tea2Plus.Entities.HardwareComponent;
using Torronix.ApciPlus.Logging;
using sys = System;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ComponentCaptionTask : DataSourceDictionaryTask<bool>
	{
		private readonly IComponentCaptionDataSource componentCaptionSource;
		private readonly EcuIdentification ecuIdentification;
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ComponentCaptionTask)));
		public ComponentCaptionTask(IComponentCaptionDataSource dataSource, EcuIdentification ecuIdentification, int priority)
			: base(priority)
		{
			this.ecuIdentification = ecuIdentification;
			this.componentCaptionSource = dataSource;
		}

		protected override void Query()
		{
			// A missing data source is thrown before the try block, so unlike query errors it is
			// not turned into an identification exception.
			if (componentCaptionSource == null) throw log.Fatal(new DataSourceMissingException(typeof(IComponentCaptionDataSource)));
			try
			{
				AssignCaptionsToIdentification(GetPartNumberCaptionsFromDataSource());
			}
			catch (sys.Exception exception)
			{
				// Any exception from building the filter, querying or assigning lands here,
				// including one thrown part way through assignment. Components handled before that
				// point keep their captions.
				AssignErrorToIdentification(exception);
			}
		}

		private SingleExpression<IComponentFilter> GetPartNumberFilter()
		{
			return new SingleExpression<IComponentFilter>(new PartNumberFilter(GetAllPartNumbers()));
		}

		private IDictionary<string, IComponentCaption> GetPartNumberCaptionsFromDataSource()
		{
			return componentCaptionSource.GetCaptions(GetPartNumberFilter());
		}

		private void AssignErrorToIdentification(sys.Exception exception)
		{
			sys.Exception rex = log.Error(new DataSourceQueryException(componentCaptionSource, "IComponentCaptionDataSource", "GetCaptions", exception));
			ecuIdentification.Exceptions.Add(rex);
		}

		protected override string MeasurementName
		{
			get
			{
				return "ComponentCaption";
			}
		}

		private bool IsNodeTea2Plus
		{
			// False when HardwareComponents is null, which leaves both part-number collection and
			// caption assignment empty.
			get { return ecuIdentification.HardwareComponents != null && ecuIdentification.HardwareComponents.IsTea2Plus; }
		}

		private static List<string> GetPartNumbers(IEnumerable<cap> components, BuildComponents buildComponents)
		{
			var partNumbers = new List<string>();
            if (components != null)
            {
                foreach (cap component in components)
                {
                    partNumbers.Add(component.PartNumber);
                }

                return partNumbers;
			}
            else
			{
                return new List<string>();
			}
		}

		private IEnumerable<string> GetPartNumbers(IEnumerable<cpt> components)
		{
			// Null part numbers are dropped here, so they never reach the filter.
			return components.Select((cpt c) => c.PartNumber).Where((string c) => c != null).ToList();
		}

		private IEnumerable<cpt> SubHardwareComponents
		{
			get
			{
				// Built fresh on every read, and only from Tea2PlusHardwareComponents; other
				// hardware component types yield an empty list. It is read once for the filter and
				// again for assignment.
				var subHardwareComponents = new List<cpt>();
				Tea2PlusHardwareComponents componentsTea2Plus = ecuIdentification.HardwareComponents as Tea2PlusHardwareComponents;
				if (componentsTea2Plus != null)
				{
					subHardwareComponents = componentsTea2Plus.Components.Where((cpt c) => c.ModuleType == ModuleType.SubHW).ToList();
				}
				return subHardwareComponents;
			}
		}

		internal string[] GetAllPartNumbers()
		{
			var partNumbers = new List<string>();

			// Example: two software components, one data component and one SubHW module, all with
			// part numbers, give four entries in that order. A node that is not TEA2+ gives an
			// empty array, and the data source is still queried with that empty filter.
			if (IsNodeTea2Plus)
			{
				partNumbers.AddRange(GetPartNumbers(ecuIdentification.SoftwareComponents, ecuIdentification.BuildComponents));
				partNumbers.AddRange(GetPartNumbers(ecuIdentification.DataComponents, ecuIdentification.BuildComponents));
				partNumbers.AddRange(GetPartNumbers(SubHardwareComponents));
			}

			return partNumbers.ToArray();
		}

		internal void AssignCaptionsToIdentification(IDictionary<string, IComponentCaption> dictionary)
		{
			if (IsNodeTea2Plus)
			{
				AssignCaptionsToComponents(dictionary, ecuIdentification.SoftwareComponents);
				AssignCaptionsToComponents(dictionary, ecuIdentification.DataComponents);
				AssignCaptionsToComponents(dictionary, SubHardwareComponents);
			}
		}

		private void AssignCaptionsToComponents(IDictionary<string, IComponentCaption> captions, IEnumerable<cpt> components)
		{
            if (components != null)
            {
                foreach (cpt component in components)
                {
                    AssignCaptionToComponent(captions, component);
                }
			}
		}

		private void AssignCaptionsToComponents(IDictionary<string, IComponentCaption> captions, IEnumerable<cap> components)
		{
            if (components != null)
            {
                foreach (cap component in components)
                {
                    AssignCaptionToComponent(captions, component);
                }
            }
		}

		private void AssignCaptionToComponent(IDictionary<string, IComponentCaption> captions, cap component)
		{
			if (component.PartNumber == null)
			{
				return;
			}
			IComponentCaption tea2Plus;
			// Example: with a caption only for part number P1, a component with P1 receives that
			// caption, while one with P2 receives the logged ComponentCaptionMissingException
			// instead. A component with a null part number is left untouched.
			if (captions.TryGetValue(component.PartNumber, out tea2Plus))
			{
				component.SetCaption(tea2Plus.Caption);
			}
			else
			{
				component.SetCaption(log.Error(new ComponentCaptionMissingException(componentCaptionSource, component.PartNumber)));
			}
		}

		/// <summary>
		/// Same lookup as the overload above, applied to hardware components.
		/// </summary>
		private void AssignCaptionToComponent(IDictionary<string, IComponentCaption> captions, cpt component)
		{
			if (component.PartNumber == null)
			{
				return;
			}
			IComponentCaption tea2Plus;
			if (captions.TryGetValue(component.PartNumber, out tea2Plus))
			{
				component.SetCaption(tea2Plus.Caption);
			}
			else
			{
				component.SetCaption(log.Error(new ComponentCaptionMissingException(componentCaptionSource, component.PartNumber)));
			}
		}
	}
}
#pragma warning restore 1591
