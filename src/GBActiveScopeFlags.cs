using System;

namespace Rentavel
{
	/// <summary>
	/// What a scoped SetActive changes.
	/// </summary>
	[Flags]
	public enum GBActiveScopeFlags
	{
		Children = 1
	}
}
