/*
 * Restores Cursor.Current to the cursor held in PrevCursor when disposed, so an instance can close
 * a using block.
 */
using System;
using System.Windows.Forms;

namespace PrivaLio.Controls
{
    public class WaitCursor : IDisposable
    {
        private Cursor prevCursor;

        private Cursor PrevCursor
        {
            get
            {
                return prevCursor;
            }
            set
            {
                prevCursor = value;
            }
        }

        public void Dispose()
        {
            Cursor.Current = PrevCursor;
        }
    }
}
