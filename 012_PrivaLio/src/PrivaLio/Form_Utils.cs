using System.Windows.Forms;

namespace PrivaLio
{
	public class Form_Utils
	{
		/// <summary>
		/// Исправляет ошибку Microsoft, когда окно не отображает текст,
		/// если в приложении используется NotifyIcon.
		/// </summary>
		/// <param name="topMostFirst">if set to <c>true</c> [top most first].</param>
		/// <returns></returns>
		public static bool TopMostDefine( bool topMostFirst )
		{
			bool retVal = false;

			FormCollection formCollection = Application.OpenForms;
			if ( formCollection.Count == 0 )
				retVal = topMostFirst;
			else
			{
				foreach ( Form form in formCollection )
					if ( form.TopMost )
					{
						retVal = form.TopMost;
						break;
					}
			}

			return retVal;
		}
    }
}
