using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DataFormat
{
	/// <summary>
	/// How the server took a request. CSNetWorkCallBack passes Normal on as success and BadRequest
	/// as failure, and drops a table with any other signal.
	/// </summary>
	public enum DataSignal : byte
	{
		Normal,
		BadRequest,
	}

	/// <summary>
	/// One request or reply: FuncId names it (the case numbers of CSNetWorkCallBack), Value holds its
	/// rows of strings, FieldCount the columns of each row.
	/// Frame on the wire (little-endian): int32 body length, then the body: int32 FuncId, byte Signal,
	/// byte reply-required flag, int32 rows, int32 columns, then every cell row by row as a UTF-8
	/// string with its length in front (BinaryWriter.Write(string)).
	/// </summary>
	public class Table
	{
		public const int HeadSize = 4;

		public int FuncId;
		public DataSignal Signal = DataSignal.Normal;
		public List<string[]> Value = new List<string[]>();
		public int FieldCount;

		/// <summary>The whole frame, length header included. The columns are those of the first row.</summary>
		public byte[] ToFrame(bool isReturnRequired)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8);
			int cols = Value.Count > 0 ? Value[0].Length : FieldCount;
			w.Write(0);
			w.Write(FuncId);
			w.Write((byte)Signal);
			w.Write(isReturnRequired);
			w.Write(Value.Count);
			w.Write(cols);
			foreach (string[] row in Value)
				for (int i = 0; i < cols; i++)
					w.Write(i < row.Length && row[i] != null ? row[i] : string.Empty);
			w.Flush();
			byte[] frame = ms.ToArray();
			BitConverter.GetBytes(frame.Length - HeadSize).CopyTo(frame, 0);
			return frame;
		}

		/// <summary>The body length a frame header announces.</summary>
		public static int BodyLength(byte[] head)
		{
			return BitConverter.ToInt32(head, 0);
		}

		/// <summary>Reads a table back from a frame body (the bytes after the header).</summary>
		public static Table FromBody(byte[] body, out bool isReturnRequired)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
			Table tab = new Table();
			tab.FuncId = r.ReadInt32();
			tab.Signal = (DataSignal)r.ReadByte();
			isReturnRequired = r.ReadBoolean();
			int rows = r.ReadInt32();
			tab.FieldCount = r.ReadInt32();
			for (int i = 0; i < rows; i++) {
				string[] row = new string[tab.FieldCount];
				for (int j = 0; j < row.Length; j++)
					row[j] = r.ReadString();
				tab.Value.Add(row);
			}
			return tab;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Table FuncId=").Append(FuncId).Append(' ').Append(Signal).Append(' ').Append(Value.Count).Append('x').Append(FieldCount);
			foreach (string[] row in Value)
				sb.Append(" [").Append(string.Join(", ", row)).Append(']');
			return sb.ToString();
		}
	}
}
