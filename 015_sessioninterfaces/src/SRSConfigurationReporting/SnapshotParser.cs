/*
 * Abstract base for parsers that turn one snapshot text line into a list of property values. It
 * carries a domain name, fixed at construction, and a session date that callers may replace later,
 * as SnapshotProcessor does for each file.
 */
using System;
using System.Collections.Generic;
using PrivaLio;
using sessioninterfaces;

namespace sessioninterfaces.SRSConfigurationReporting
{
	public abstract class SnapshotParser
	{
		protected DateTime sessionDt;
		protected string domainName;
		public string Domain { get { return domainName; }}
		public DateTime SessionDate
		{ 
			get { return sessionDt; }
			set { this.sessionDt = value; }
		}

		abstract public List<IConfRepPropertyValue> GetParsedObjectList(string s);
		public SnapshotParser(string domain, DateTime session)		
		{
			this.domainName = domain;
			this.sessionDt = session;
		}
	}
}
