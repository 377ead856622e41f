using System;
using java.io;

namespace bririlin.unity.io
{
	/// <summary>
	/// Told when a record store write fails. It may free memory and retry the write through
	/// dos.Flush(); it returns true once the write went through.
	/// </summary>
	public interface RecordStoreListener
	{
		bool OnWriteRecordError(DataOutputStream dos, Exception err);
	}
}
