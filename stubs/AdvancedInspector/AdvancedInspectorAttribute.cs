// Stand-in for Advanced Inspector's [AdvancedInspector] class marker; no effect at run time.

using System;

namespace AdvancedInspector
{
	[AttributeUsage(AttributeTargets.Class)]
	public class AdvancedInspectorAttribute : Attribute
	{
	}
}
