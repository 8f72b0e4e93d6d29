using System;
using PrivaLio;

namespace PrivaLio.DataBase
{
	/// <summary>
	/// Type of object change
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// No changes
		/// </summary>
		ctNone = 0,
		/// <summary>
		/// Object was added
		/// </summary>
		ctAdd,
		/// <summary>
		/// Object was removed
		/// </summary>
		ctRemove,
		/// <summary>
		/// Object's properties were changed
		/// </summary>
		ctModify
	}
}
