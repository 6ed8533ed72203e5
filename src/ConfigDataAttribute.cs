using System;

namespace NORDEREN
{
	/// <summary>
	/// Marks a public field of a BasicData subclass as a config column. ConfigManager fills only
	/// marked fields, from the row value of the same name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ConfigDataAttribute : Attribute
	{
	}
}
