/*
 * Checks a name typed into a control for the characters / * : " < > | ? with one regex character
 * class built from them. When a match is found, it shows a tooltip under the control listing the
 * characters. One private instance is created once and shared through the factory.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

namespace PrivaLio.PathValidator
{
    public sealed class PathValidatorFactory
    {
        /// <summary>
        /// Every call returns the same shared checker, so its tooltip and built strings are reused.
        /// </summary>
        public static IPathChecker CreatePathChecker()
        {
            return PathChecker.GetInstance();
        }

        sealed class PathChecker : IPathChecker
        {
            char[] _invalidLetters;
            ToolTip _tooltip = new ToolTip();
            StringBuilder _str = new StringBuilder(UiResources.GetText214() + Environment.NewLine);
            string _pattern = @"[";

            static readonly PathChecker checker = new PathChecker();

            private PathChecker() 
            {
                _invalidLetters = new char[] { '/', '*', ':', '"','<','>','|','?'};
                foreach (char item in _invalidLetters)
                {
                    _pattern += item; 
                }
                _pattern +="]";
                CreateToolTipMessage();
            }

            #region IPathChecker Members

            /// <summary>
            /// Returns false and shows the tip if any listed character appears anywhere in name,
            /// and returns true otherwise.
            /// </summary>
            bool IPathChecker.CheckPath(Control txtbox, string name)
            {
                bool retval = false;
                Match m = Regex.Match(name, _pattern);
                if (m.Success)
                {
                    ShowTip(txtbox);
                    retval = false;
                }
                else
                {
                    retval = true;
                }
                return retval;
            }
            #endregion

            #region methods
            private void CreateToolTipMessage()
            {
                foreach (char c in _invalidLetters)
                {
                    _str.Append(c).Append(", ");
                }
                // Removes the trailing ", " left after the last character.
                _str.Remove(_str.Length - 2, 2);
            }

            private void ShowTip(Control txtbox)
            {
                // The tip appears at 40% of the control's width and 3 pixels below its bottom
                // edge, and stays for 5000 ms.
                _tooltip.Show(_str.ToString(), txtbox, (txtbox.Size.Width *40)/100, txtbox.Size.Height + 3, 5000);
                _tooltip.ReshowDelay = 2000;
            }

            public static PathChecker GetInstance()
            {
                return checker;
            }
            #endregion  
        }
    }
}
