using System.Collections.Generic;

using PrivaLio;

/// <summary>
/// Компаратор для сортировки поставщиков технической поддержки
/// </summary>
internal sealed class TechSupportContactComparer : IComparer<TechSupport>
{
	/// <summary>
	/// Метод сравнения поставщиков поддержек
	/// </summary>
	/// <param name="first">Первый поставщик поддержки</param>
	/// <param name="second">Второй поставщик поддержки</param>
	public int Compare(TechSupport first, TechSupport second)
	{
		// The key is the formatted contact type followed by the contact, so entries sort by type
		// first. The comparison is culture-sensitive, and a null argument throws.
		return string.Compare(first.contactType.ToString(ResourceLookup.GetResourceString(631172752)) + first.contact,
		                      second.contactType.ToString(ResourceLookup.GetResourceString(631172752)) + second.contact);
	}
}
