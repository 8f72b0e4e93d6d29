/*
 * Keeps an in-memory session collection and mirrors it to one XML file per session in a folder.
 * Add, Remove, RemoveAt and Clear, and the collection's add and remove events, record each
 * affected session in shadow as Added or Removed. Save walks shadow, writing XML for Added
 * sessions and deleting the files of Removed ones, while Load discards both and rebuilds the
 * collection from the folder's files.
 */
using System;
using System.Collections.Generic;
using System.IO;

using sessioninterfaces.Collection;

using PrivaLio;

namespace sessioninterfaces.Sessions
{
    /// <summary>
    /// Manages report session objects
    /// </summary>    
    public class SessionManager<TClass> : SessionManagerBase<TClass, SessionCollection<TClass>> where TClass : ISession
    {
        private string path;
        /// <summary>
        /// Keyed by the session object, so lookups use TClass's Equals and GetHashCode; a later
        /// change overwrites the earlier one, so Save sees only the last state.
        /// </summary>
        protected Dictionary<TClass, SessionState> shadow = new Dictionary<TClass, SessionState>();
        protected const string SESSION_EXTENSION = ".xml";


        /// <summary>
        /// Initializes a new instance of the <see cref="SessionManager{TClass}"/> class
        /// </summary>
        /// <param name="path">The path of sessions</param>
        public SessionManager(string path)
        {            
            this.path = path;

            // The handlers record every add or remove the collection reports through its events;
            // insert-or-overwrite means a repeated event only sets the same state again.
            Collection.AddEvent += (sender, args) =>
            {
                if (!shadow.ContainsKey(args.Element))
                    shadow.Add(args.Element, SessionState.Added);
                else
                    shadow[args.Element] = SessionState.Added;
            };

            Collection.RemoveEvent += (sender, args) =>
            {
                if (!shadow.ContainsKey(args.Element))
                    shadow.Add(args.Element, SessionState.Removed);
                else
                    shadow[args.Element] = SessionState.Removed;
            };
        }


        /// <summary>
        /// Filters the session collection
        /// </summary>
        /// <param name="filter">A session filter</param>        
        public SessionCollection<TClass> Filter(Session.SessionFilter<TClass> filter)
        {
            return filter.Filter(Collection);
        }

        /// <summary>
        /// Adds the specified session to collection
        /// </summary>
        /// <param name="session">A report session instance</param>
        public void Add(TClass session)
        {
            // The indexer inserts or overwrites, so re-adding a session marked Removed turns it
            // back into Added.
            this.shadow[session] = SessionState.Added;

            this.Collection.Add(session);
        }

        /// <summary>
        /// Determines whether collection holds specified session
        /// </summary>
        /// <param name="session">A report session instance</param>        
        /// <returns>true if a collection contains the specified session, false - otherwise</returns>
        public bool Contains(TClass session)
        {
            return this.Collection.Contains(session);
        }

        /// <summary>
        /// Removes the specifed session from collection
        /// </summary>
        /// <param name="session">A report session instance</param>
        public void Remove(TClass session)
        {
            // Only a session actually present is marked here, so removing an unknown one adds no
            // Removed entry that Save would act on.
            if (this.Collection.Contains(session))
                this.shadow[session] = SessionState.Removed;

            this.Collection.Remove(session);
        }

        public void RemoveAt(int index)
        {
            // The element is read before RemoveAt, since after removal the index would refer to a
            // different session or none.
            this.shadow[this.Collection[index]] = SessionState.Removed;
            this.Collection.RemoveAt(index);
        }


        /// <summary>
        /// Empties the session collection
        /// </summary>
        public void Clear()
        {
            // Marking must come before Clear, because afterwards there is nothing left to
            // enumerate.
            foreach (TClass session in this.Collection)
                this.shadow[session] = SessionState.Removed;

            this.Collection.Clear();
        }       

        
        public override void Save()
        {           
            // shadow is not emptied here, so every Save writes all Added sessions again and
            // deletes any file still present for a Removed one.
            foreach (var pair in this.shadow)
            {
                // The name depends only on DateTimeGenerated and Provider, so two sessions sharing
                // both map to one file and the one written last wins.
                string s = Path.Combine(path, GetSessionFileName(pair.Key));
                if (pair.Value == SessionState.Removed && File.Exists(s))
                    File.Delete(s);

                if (pair.Value == SessionState.Added)
                {
                    string data = XmlUtility.Obj2XmlStr<TClass>(pair.Key);
                    File.WriteAllText(s, data);
                }
            }
        }


        private string GetSessionFileName(TClass session)
        {
            return string.Format(
                        RESXP.iv_SM_TEMPLATE,
                        AD_Utils.ConstructFileName(session.DateTimeGenerated),
                        session.Provider,
                        SESSION_EXTENSION);
        }

              
        public override void Load()
        {
            this.Collection.Clear();
            // Emptying shadow after the collection drops every pending change, including any
            // recorded while the collection was cleared, so no deletion carries over past Load.
            this.shadow.Clear();
            
            string[] xml = Directory.GetFiles(path, RESXP.iv_SM_XML);

            foreach (string fullFileName in xml)
            {
                try
                {
                    string data = File.ReadAllText(fullFileName);

                    TClass session = XmlUtility.XmlStr2Obj<TClass>(data);

                    this.Collection.Add(session);
                }
                catch
                {
                    // A file that fails to read or deserialize is skipped, so one bad file does
                    // not stop the others from loading.
                    continue;
                }
            }
        }

        public SessionCollection<TClass> SessionCollection
        {
            get { return this.Collection; }
        }             

    }
}
