/*
 * Groups the detail entries of one change under a path, with a list of header strings; the
 * constructor creates both lists so callers can add to them at once.
 */
using System;
using System.Collections.Generic;

namespace PrivaLio.DataBase.GP
{
    [Serializable]
    public class GPChangeContainer
    {
        public ChangeType ctChangeType;
        public string Path;
        public List<string> Headers;
        public List<GPChangeDetails> arrGPChangeDetails;

        public GPChangeContainer()
        {
            arrGPChangeDetails = new List<GPChangeDetails>();
            Headers = new List<string>();
        }
    }
}
