// Stand-in for SQL Server, for CodeMode.aspx: it speaks TDS on 127.0.0.1:1433, accepts any login and hands each
// statement on to SQLite, on the file named as its argument.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

class SqlServer
{
	static void Main(string[] args)
	{
		TcpListener listener = new TcpListener(System.Net.IPAddress.Loopback, 1433);
		listener.Start();
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client.GetStream(), new SqliteConnection("Data Source=" + args[0]))).Start();
		}
	}

	static void Serve(Stream net, SqliteConnection db)
	{
		db.Open();
		BinaryReader input = new BinaryReader(net);
		try
		{
			while (true)
			{
				MemoryStream message = new MemoryStream();
				byte[] head;
				do
				{
					head = input.ReadBytes(8);
					byte[] data = input.ReadBytes((head[2] << 8 | head[3]) - 8);
					message.Write(data, 0, data.Length);
				}
				while ((head[1] & 1) == 0);
				MemoryStream answer = new MemoryStream();
				BinaryWriter w = new BinaryWriter(answer);
				if (head[0] == 0x12)
					// VERSION, and ENCRYPTION not supported
					w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 9, 0, 0, 0, 0, 0, 2 });
				else if (head[0] == 0x10)
				{
					// ENVCHANGE to the collation, LOGINACK for TDS 7.4
					w.Write(new byte[] { 0xE3, 8, 0, 7, 5, 9, 4, 0xD0, 0, 0x34, 0, 0xAD, 10, 0, 1, 0x74, 0, 0, 4, 0, 0, 0, 0, 0 });
					Done(w, 0, 0);
				}
				else
				{
					// Past ALL_HEADERS
					message.Position = BitConverter.ToInt32(message.GetBuffer(), 0);
					BinaryReader r = new BinaryReader(message);
					try
					{
						// A batch's text, where SET FMTONLY ON asks for no rows and SET NO_BROWSETABLE ON for the table
						string sql = head[0] == 1 ? Encoding.Unicode.GetString(r.ReadBytes((int)message.Length)) : "";
						SqliteCommand command = head[0] == 1 ? new SqliteCommand(Regex.Replace(sql, @"SET \w+ \w+;", ""), db) : Rpc(db, r);
						Done(w, 0x10, Run(w, command, sql.Contains("FMTONLY ON"), sql.Contains("NO_BROWSETABLE ON")));
					}
					catch (SqliteException e)
					{
						// ERROR: number, state, class 16, message, server, procedure, line
						answer.SetLength(0);
						w.Write((byte)0xAA);
						w.Write((short)(14 + e.Message.Length * 2));
						w.Write(new byte[] { 0, 0, 0, 0, 1, 16 });
						Text(w, e.Message, true);
						w.Write(new byte[6]);
						Done(w, 2, 0);
					}
				}
				// In packets of at most 4096 bytes
				for (int at = 0, length; at < answer.Length; at += length)
				{
					length = (int)Math.Min(4088, answer.Length - at);
					net.Write(new byte[] { 4, (byte)(at + length == answer.Length ? 1 : 0), (byte)(length + 8 >> 8), (byte)(length + 8), 0, 0, 0, 0 }, 0, 8);
					net.Write(answer.GetBuffer(), at, length);
				}
			}
		}
		catch (Exception)
		{
			net.Close();
			db.Close();
		}
	}

	// sp_executesql: the statement, its declarations, then @p1, @p2, ...
	static SqliteCommand Rpc(SqliteConnection db, BinaryReader r)
	{
		r.ReadBytes(6);
		SqliteCommand command = new SqliteCommand(db);
		for (int n = 0; r.BaseStream.Position < r.BaseStream.Length; n++)
		{
			string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
			// Past the status to INTN, or NVARCHAR, its length and collation
			bool number = r.ReadBytes(2)[1] == 0x26;
			r.ReadBytes(number ? 1 : 7);
			int length = number ? r.ReadByte() : r.ReadUInt16();
			byte[] data = r.ReadBytes(length == 0xFFFF ? 0 : length);
			object value = length == 0xFFFF || number && length == 0 ? DBNull.Value
				: number ? (object)BitConverter.ToInt64(data, 0) : Encoding.Unicode.GetString(data);
			if (n == 0)
				command.CommandText = (string)value;
			else if (n > 1)
				command.Parameters.Add(new SqliteParameter(name, value));
		}
		return command;
	}

	// Writes the columns and rows; returns the rows read or changed
	static long Run(BinaryWriter w, SqliteCommand command, bool columnsOnly, bool table)
	{
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			if (reader.FieldCount == 0)
				return reader.RecordsAffected;
			bool[] numbers = new bool[reader.FieldCount];
			w.Write((byte)0x81);
			w.Write((short)numbers.Length);
			for (int i = 0; i < numbers.Length; i++)
			{
				numbers[i] = reader.GetFieldType(i) == typeof(int) || reader.GetFieldType(i) == typeof(long);
				// Nullable and updatable; bigint, or nvarchar(4000)
				w.Write(numbers[i] ? new byte[] { 0, 0, 0, 0, 9, 0, 0x26, 8 } : new byte[] { 0, 0, 0, 0, 9, 0, 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34 });
				Text(w, reader.GetName(i), false);
			}
			if (table)
			{
				// TABNAME: the one table; COLINFO: each column's number and table
				string name = (string)reader.GetSchemaTable().Rows[0]["BaseTableName"];
				w.Write((byte)0xA4);
				w.Write((short)(3 + name.Length * 2));
				w.Write((byte)1);
				Text(w, name, true);
				w.Write((byte)0xA5);
				w.Write((short)(numbers.Length * 3));
				for (int i = 1; i <= numbers.Length; i++)
					w.Write(new byte[] { (byte)i, 1, 0 });
			}
			long count = 0;
			for (; !columnsOnly && reader.Read(); count++)
			{
				w.Write((byte)0xD1);
				for (int i = 0; i < numbers.Length; i++)
				{
					object value = reader.GetValue(i);
					byte[] data = value is DBNull ? new byte[0] : numbers[i] ? BitConverter.GetBytes(Convert.ToInt64(value))
						: Encoding.Unicode.GetBytes(value.ToString());
					if (numbers[i])
						w.Write((byte)data.Length);
					else
						w.Write((short)(value is DBNull ? -1 : data.Length));
					w.Write(data);
				}
			}
			return count;
		}
	}

	// B_VARCHAR, or US_VARCHAR when wide
	static void Text(BinaryWriter w, string text, bool wide)
	{
		if (wide)
			w.Write((short)text.Length);
		else
			w.Write((byte)text.Length);
		w.Write(Encoding.Unicode.GetBytes(text));
	}

	static void Done(BinaryWriter w, int status, long count)
	{
		w.Write((byte)0xFD);
		w.Write(status);
		w.Write(count);
	}
}
