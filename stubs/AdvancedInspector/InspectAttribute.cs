// Stand-in for Advanced Inspector's [Inspect]: marks a field, property or method for the editor; no effect at run time.

using System;

namespace AdvancedInspector
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class InspectAttribute : Attribute
	{
		/// <summary>
		/// Display order in the editor; lower comes first.
		/// </summary>
		public int Priority { get; set; }
	}
}
