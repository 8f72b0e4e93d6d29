/*
 * Prefixes each written line with a tab, the managed thread id and the local time, all
 * tab-separated, before handing it to the text writer.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal sealed class TimestampedTraceListener : TextWriterTraceListener {
	public override void WriteLine( string message ) {
		string writeLine = "\t" +
			Thread.CurrentThread.ManagedThreadId + "\t" +
			DateTime.Now + "\t" +
			message;
		base.WriteLine( writeLine );
	}
}
