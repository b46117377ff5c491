// Stand-in for Microsoft SQL Server: a TDS 7.4 server on 127.0.0.1 (port 1433 by default) that hands the SQL it receives
// to MariaDB (127.0.0.1:3306 by default, in sql_mode 'MSSQL') and sends MariaDB's results and errors back as SQL Server's tokens.
// Options: --port N, --mysql-host H, --mysql-port N. The login is a MariaDB login; no TLS (PRELOGIN answers "not supported").
// SQL batches: leading "USE name" lines switch the database; the rest goes to MariaDB as it is, split only at SET FMTONLY /
// SET NO_BROWSETABLE, session options the stand-in keeps for SqlCommandBuilder's key-info query: FMTONLY ON sends column
// metadata without rows, NO_BROWSETABLE ON adds TABNAME/COLINFO (base database.table, base column, primary key flag).
// RPC: sp_executesql, and procedures by name (sp_/xp_ ones missing from the current database run from master, with
// @caller_db = the caller's database).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MySqlConnector;

static class Program
{
	public static string MySqlHost = "127.0.0.1";
	public static int MySqlPort = 3306;

	static void Main(string[] args)
	{
		int port = 1433;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--mysql-host": MySqlHost = args[i + 1]; break;
				case "--mysql-port": MySqlPort = int.Parse(args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return;
			}
		}
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, MariaDB at {MySqlHost}:{MySqlPort}");
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			client.NoDelay = true;
			new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
		}
	}
}

/// <summary>A TDS TYPE_INFO: type byte, maximum length, precision, scale and collation.</summary>
class TypeInfo
{
	public byte Type;
	public int Len;
	public byte Prec, Scale;
	public byte[] Coll;
	public static readonly byte[] DefaultColl = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

	/// <summary>0 fixed length, 1 byte length, 2 date, 3 time kinds (scale), 4 ushort length, 5 long length, 6 xml.</summary>
	public int Kind => Type switch
	{
		0x1F or 0x30 or 0x32 or 0x34 or 0x38 or 0x3A or 0x3B or 0x3C or 0x3D or 0x3E or 0x7A or 0x7F => 0,
		0x24 or 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x6A or 0x6C => 1,
		0x28 => 2,
		0x29 or 0x2A or 0x2B => 3,
		0xA5 or 0xA7 or 0xAD or 0xAF or 0xE7 or 0xEF => 4,
		0x22 or 0x23 or 0x63 => 5,
		0xF1 => 6,
		_ => throw new NotSupportedException($"TDS type 0x{Type:X2} is not supported by the stand-in")
	};
	public bool Plp => Kind == 6 || (Kind == 4 && Len == 0xFFFF);
	public bool HasColl => Type is 0xA7 or 0xAF or 0xE7 or 0xEF or 0x23 or 0x63;
	public bool Unicode => Type is 0xE7 or 0xEF or 0x63 or 0xF1;
	public int FixedLen => Type switch { 0x1F => 0, 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3A or 0x3B or 0x7A => 4, _ => 8 };
	public int TimeLen => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;

	/// <summary>The type a MariaDB result column goes back as.</summary>
	public static TypeInfo ForColumn(Type t, int scale)
	{
		// Only the .NET type of the MariaDB value decides the column type here, unlike SQL Server,
		// which reports each column's declared type. Integers go back as 1-, 2-, 4- or 8-byte
		// integers, byte arrays as varbinary(max), DateTime as datetime2(7), and strings and all
		// other types as nvarchar(max), so a varchar(50) column reads back as nvarchar(max).
		if (t == typeof(bool)) return new TypeInfo { Type = 0x68, Len = 1 };
		if (t == typeof(byte)) return new TypeInfo { Type = 0x26, Len = 1 };
		if (t == typeof(sbyte) || t == typeof(short)) return new TypeInfo { Type = 0x26, Len = 2 };
		if (t == typeof(ushort) || t == typeof(int)) return new TypeInfo { Type = 0x26, Len = 4 };
		if (t == typeof(uint) || t == typeof(long) || t == typeof(ulong)) return new TypeInfo { Type = 0x26, Len = 8 };
		if (t == typeof(float)) return new TypeInfo { Type = 0x6D, Len = 4 };
		if (t == typeof(double)) return new TypeInfo { Type = 0x6D, Len = 8 };
		if (t == typeof(decimal)) return new TypeInfo { Type = 0x6A, Len = 17, Prec = 38, Scale = (byte)Math.Min(scale, 28) };
		if (t == typeof(DateTime)) return new TypeInfo { Type = 0x2A, Scale = 7 };
		if (t == typeof(byte[])) return new TypeInfo { Type = 0xA5, Len = 0xFFFF };
		return new TypeInfo { Type = 0xE7, Len = 0xFFFF, Coll = DefaultColl };
	}

	public static TypeInfo Read(BinaryReader r)
	{
		var ti = new TypeInfo { Type = r.ReadByte() };
		switch (ti.Kind)
		{
			case 0: ti.Len = ti.FixedLen; break;
			case 1:
				ti.Len = r.ReadByte();
				if (ti.Type is 0x6A or 0x6C) { ti.Prec = r.ReadByte(); ti.Scale = r.ReadByte(); }
				break;
			case 2: ti.Len = 3; break;
			case 3: ti.Scale = r.ReadByte(); break;
			case 4: ti.Len = r.ReadUInt16(); break;
			case 5: ti.Len = r.ReadInt32(); break;
			case 6:
				if (r.ReadByte() == 1) { r.ReadBytes(r.ReadByte() * 2); r.ReadBytes(r.ReadByte() * 2); r.ReadBytes(r.ReadUInt16() * 2); }
				break;
		}
		if (ti.HasColl) ti.Coll = r.ReadBytes(5);
		return ti;
	}

	/// <summary>Reads a value of this type (an RPC parameter) as a .NET value, or null.</summary>
	public object ReadValue(BinaryReader r)
	{
		byte[] d;
		if (Plp)
		{
			ulong total = r.ReadUInt64();
			if (total == ulong.MaxValue) return null;
			var ms = new MemoryStream();
			for (int n; (n = r.ReadInt32()) != 0; ) ms.Write(r.ReadBytes(n));
			d = ms.ToArray();
		}
		else
		{
			int n = Kind switch { 0 => FixedLen, 4 => r.ReadUInt16(), 5 => r.ReadInt32(), _ => r.ReadByte() };
			if ((Kind == 4 && n == 0xFFFF) || (Kind == 5 && n == -1) || (Kind is 1 or 2 or 3 && n == 0) || Type == 0x1F) return null;
			d = r.ReadBytes(n);
		}
		switch (Type)
		{
			case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
				return d.Length switch { 1 => d[0], 2 => BitConverter.ToInt16(d), 4 => BitConverter.ToInt32(d), _ => (object)BitConverter.ToInt64(d) };
			case 0x32: case 0x68: return d[0] != 0;
			case 0x3B: case 0x3E: case 0x6D: return d.Length == 4 ? BitConverter.ToSingle(d) : (object)BitConverter.ToDouble(d);
			case 0x3C: case 0x7A: case 0x6E:
				return (d.Length == 4 ? BitConverter.ToInt32(d) : ((long)BitConverter.ToInt32(d) << 32) | BitConverter.ToUInt32(d, 4)) / 10000m;
			case 0x3D: case 0x3A: case 0x6F:
				return d.Length == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d)).AddMinutes(BitConverter.ToUInt16(d, 2))
					: new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d)).AddTicks((long)Math.Round(BitConverter.ToUInt32(d, 4) * 100000m / 3m));
			case 0x6A: case 0x6C:
				return (decimal)new BigInteger(d.AsSpan(1), true) * new decimal(1, 0, 0, false, Scale) * (d[0] == 0 ? -1 : 1);
			case 0x24: return new Guid(d);
			case 0x28: return DateTime.MinValue.AddDays(Int(d, 0, 3));
			case 0x29: return new TimeSpan(Int(d, 0, TimeLen) * Pow10(7 - Scale));
			case 0x2A: case 0x2B:
				var dt = DateTime.MinValue.AddDays(Int(d, TimeLen, 3)).AddTicks(Int(d, 0, TimeLen) * Pow10(7 - Scale));
				return Type == 0x2A ? dt : new DateTimeOffset(dt.AddMinutes(BitConverter.ToInt16(d, TimeLen + 3)), TimeSpan.FromMinutes(BitConverter.ToInt16(d, TimeLen + 3)));
			default: return HasColl || Type == 0xF1 ? (Unicode ? Encoding.Unicode : Encoding.Latin1).GetString(d) : d;
		}
	}

	static long Int(byte[] d, int off, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = (v << 8) | d[off + i]; return v; }
	static long Pow10(int n) { long v = 1; while (n-- > 0) v *= 10; return v; }
	static byte[] Le(long v, int n) => BitConverter.GetBytes(v).Take(n).ToArray();

	/// <summary>The bytes of a non-null value in this type (without its length).</summary>
	public byte[] Encode(object v)
	{
		var ci = CultureInfo.InvariantCulture;
		switch (Type)
		{
			case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
				return Le(v is ulong u ? unchecked((long)u) : Convert.ToInt64(v, ci), Len);
			case 0x32: case 0x68: return new[] { (byte)(Convert.ToBoolean(v, ci) ? 1 : 0) };
			case 0x3B: case 0x3E: case 0x6D:
				return Len == 4 ? BitConverter.GetBytes(Convert.ToSingle(v, ci)) : BitConverter.GetBytes(Convert.ToDouble(v, ci));
			case 0x3C: case 0x7A: case 0x6E:
				long m = (long)Math.Round(Convert.ToDecimal(v, ci) * 10000m);
				return Len == 4 ? Le(m, 4) : Le(m >> 32, 4).Concat(Le(m, 4)).ToArray();
			case 0x3D: case 0x3A: case 0x6F:
				var t = Convert.ToDateTime(v, ci);
				int days = (t.Date - new DateTime(1900, 1, 1)).Days;
				return Len == 4 ? Le(days, 2).Concat(Le((long)t.TimeOfDay.TotalMinutes, 2)).ToArray()
					: Le(days, 4).Concat(Le((long)Math.Round(t.TimeOfDay.Ticks * 3m / 100000m), 4)).ToArray();
			case 0x6A: case 0x6C:
				decimal dv = Math.Round(Convert.ToDecimal(v, ci), Math.Min((int)Scale, 28));
				int[] bits = decimal.GetBits(dv);
				var mant = (new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64)
					* BigInteger.Pow(10, Scale - ((bits[3] >> 16) & 0xFF));
				var res = new byte[Len];
				res[0] = (byte)(bits[3] < 0 ? 0 : 1);
				var mb = mant.ToByteArray(true);
				Array.Copy(mb, 0, res, 1, Math.Min(mb.Length, Len - 1));
				return res;
			case 0x24: return (v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray();
			case 0x28: return Le((Convert.ToDateTime(v, ci) - DateTime.MinValue).Days, 3);
			case 0x29: return Le(((TimeSpan)v).Ticks / Pow10(7 - Scale), TimeLen);
			case 0x2A: case 0x2B:
				var o = v as DateTimeOffset? ?? new DateTimeOffset(Convert.ToDateTime(v, ci), TimeSpan.Zero);
				var utc = Type == 0x2A ? o.DateTime : o.UtcDateTime;
				var b = Le(utc.TimeOfDay.Ticks / Pow10(7 - Scale), TimeLen).Concat(Le((utc.Date - DateTime.MinValue).Days, 3));
				return (Type == 0x2A ? b : b.Concat(Le((long)o.Offset.TotalMinutes, 2))).ToArray();
			default:
				if (HasColl || Type == 0xF1)
				{
					string s = v is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", ci).TrimEnd('.') : v is byte[] a ? Encoding.UTF8.GetString(a) : Convert.ToString(v, ci);
					return (Unicode ? Encoding.Unicode : Encoding.Latin1).GetBytes(s);
				}
				return v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, ci));
		}
	}
}

/// <summary>An RPC parameter as the client sent it.</summary>
class Param
{
	public string Name;
	public byte Status;
	public TypeInfo Ti;
	public object Value;
	public int Ordinal;
}

/// <summary>One client connection and its MariaDB connection.</summary>
class Session
{
	readonly TcpClient client;
	readonly NetworkStream ns;
	MemoryStream output = new MemoryStream();
	byte packetId;
	MySqlConnection my;
	string loginDb;
	readonly List<MySqlError> infos = new List<MySqlError>();
	static readonly Regex UseRx = new Regex(@"^\s*use\s+(\[(?:[^\]]|\]\])+\]|[^\s;]+)[ \t]*;?", RegexOptions.IgnoreCase);
	static readonly Regex SetRx = new Regex(@"(?<=^|[;\s])set\s+(fmtonly|no_browsetable)\s+(on|off)\b\s*;?", RegexOptions.IgnoreCase);
	bool fmtOnly, browse;
	const int PacketData = 4096 - 8;
	static readonly string Server = Environment.MachineName;

	public Session(TcpClient c) { client = c; ns = c.GetStream(); }

	public void Run()
	{
		try
		{
			while (true)
			{
				var (type, status, data) = ReadMessage();
				if (data == null) break;
				try
				{
					// A reset-connection bit only returns to the login database and clears FMTONLY
					// and NO_BROWSETABLE. SQL Server resets the whole session, such as temporary
					// tables and other SET options, which this MariaDB session keeps.
					if ((status & 0x18) != 0 && my != null) { my.ChangeDatabase(loginDb); fmtOnly = browse = false; }
					switch (type)
					{
						case 0x12: PreLogin(); break;
						case 0x10: if (!Login(data)) return; break;
						case 0x01: Batch(data); break;
						case 0x03: Rpc(data); break;
						// An attention message is only answered with a DONE flagged as attention.
						// Messages are handled one at a time, so a running batch has already
						// finished and nothing is cancelled, unlike SQL Server.
						case 0x06: Done(0xFD, 0x20, 0, 0); break;
						default: Error(50000, 16, $"The stand-in does not support TDS message type 0x{type:X2}."); Done(0xFD, 2, 0, 0); break;
					}
				}
				catch (Exception e) when (e is not IOException)
				{
					// MariaDB's own error numbers and messages go out as they are, so they differ
					// from the numbers SQL Server would report for the same failure.
					Error(e is MySqlException me ? me.Number : 50000, 16, e.Message);
					Done(0xFD, 2, 0, 0);
				}
				Pump(true);
			}
		}
		catch (Exception e) { Console.Error.WriteLine("connection ended: " + e.Message); }
		finally { my?.Dispose(); client.Close(); }
	}

	(byte, byte, byte[]) ReadMessage()
	{
		var ms = new MemoryStream();
		byte type = 0, status = 0;
		var h = new byte[8];
		try
		{
			do
			{
				ns.ReadExactly(h);
				if (ms.Length == 0) { type = h[0]; status = h[1]; }
				var body = new byte[(h[2] << 8 | h[3]) - 8];
				ns.ReadExactly(body);
				ms.Write(body);
			}
			while ((h[1] & 1) == 0);
		}
		catch (EndOfStreamException) { return (0, 0, null); }
		return (type, status, ms.ToArray());
	}

	/// <summary>Sends the buffered tokens in packets of 4096 bytes; the last one marked end-of-message when end is true.</summary>
	void Pump(bool end)
	{
		byte[] d = output.ToArray();
		int off = 0;
		while (d.Length - off > PacketData || (end && off <= d.Length))
		{
			int n = Math.Min(PacketData, d.Length - off);
			bool last = end && off + n == d.Length;
			ns.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++packetId, 0 });
			ns.Write(d, off, n);
			off += n;
			if (last) break;
		}
		output = new MemoryStream();
		output.Write(d, off, d.Length - off);
	}

	void B(int v) => output.WriteByte((byte)v);
	void U16(int v) { B(v); B(v >> 8); }
	void I32(long v) { for (int i = 0; i < 32; i += 8) B((int)(v >> i)); }
	void I64(long v) { for (int i = 0; i < 64; i += 8) B((int)(v >> i)); }
	void Raw(byte[] b) => output.Write(b);
	void BVar(string s) { s ??= ""; if (s.Length > 255) s = s.Substring(0, 255); B(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
	void Done(int token, int status, int cmd, long count) { B(token); U16(status); U16(cmd); I64(count); }
	void EnvDb(string now, string before) { B(0xE3); U16(3 + 2 * (now.Length + before.Length)); B(1); BVar(now); BVar(before); }

	void Error(int number, int cls, string msg, int token = 0xAA)
	{
		B(token);
		U16(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * Server.Length + 1 + 4);
		I32(number); B(1); B(cls);
		U16(msg.Length); Raw(Encoding.Unicode.GetBytes(msg));
		BVar(Server); BVar(""); I32(1);
	}

	void PreLogin()
	{
		// options VERSION, ENCRYPTION (0x02: not supported), INSTOPT, THREADID, MARS; then their data
		Raw(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
			11, 0, 0x08, 0x34, 0, 0, 2, 0, 0 });
	}

	bool Login(byte[] d)
	{
		string Field(int pos, bool password = false)
		{
			int ib = BitConverter.ToUInt16(d, pos), cch = BitConverter.ToUInt16(d, pos + 2);
			var b = d.Skip(ib).Take(cch * 2).ToArray();
			if (password) for (int i = 0; i < b.Length; i++) { int x = b[i] ^ 0xA5; b[i] = (byte)((x << 4 | x >> 4) & 0xFF); }
			return Encoding.Unicode.GetString(b);
		}
		string user = Field(40), db = Field(68);
		try
		{
			my = new MySqlConnection(new MySqlConnectionStringBuilder
			{
				Server = Program.MySqlHost, Port = (uint)Program.MySqlPort, UserID = user, Password = Field(44, true),
				AllowUserVariables = true, ConvertZeroDateTime = true, Pooling = false, DefaultCommandTimeout = 0
			}.ConnectionString);
			my.InfoMessage += (s, e) => { lock (infos) infos.AddRange(e.Errors); };
			my.Open();
			new MySqlCommand("SET SESSION sql_mode='MSSQL'", my).ExecuteNonQuery();
		}
		catch (MySqlException e)
		{
			Error(e.ErrorCode == MySqlErrorCode.AccessDenied ? 18456 : e.Number, 14,
				e.ErrorCode == MySqlErrorCode.AccessDenied ? $"Login failed for user '{user}'." : e.Message);
			Done(0xFD, 2, 0, 0);
			Pump(true);
			return false;
		}
		db = Resolve(db.Length == 0 ? "master" : db);
		try { my.ChangeDatabase(db); }
		catch (MySqlException)
		{
			Error(4060, 11, $"Cannot open database \"{db}\" requested by the login. The login failed.");
			Done(0xFD, 2, 0, 0);
			Pump(true);
			return false;
		}
		loginDb = db;
		EnvDb(db, "master");
		B(0xE3); U16(8); B(7); B(5); Raw(TypeInfo.DefaultColl); B(0);
		const string prog = "SqlServer stand-in (MariaDB)";
		B(0xAD); U16(1 + 4 + 1 + 2 * prog.Length + 4); B(1); Raw(new byte[] { 0x74, 0, 0, 4 }); BVar(prog); Raw(new byte[] { 11, 0, 0x08, 0x34 });
		Done(0xFD, 0, 0, 0);
		return true;
	}

	/// <summary>The existing database of that name, matched without regard to case, or the name itself.</summary>
	string Resolve(string name)
	{
		var cmd = new MySqlCommand("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @n ORDER BY BINARY SCHEMA_NAME = BINARY @n DESC LIMIT 1", my);
		cmd.Parameters.AddWithValue("@n", name);
		return cmd.ExecuteScalar() as string ?? name;
	}

	/// <summary>Runs the leading USE lines of sql; returns the rest, or null when a USE failed (its error sent).</summary>
	string Use(string sql, int doneToken)
	{
		for (Match m; (m = UseRx.Match(sql)).Success; sql = sql.Substring(m.Length))
		{
			string name = m.Groups[1].Value;
			if (name.StartsWith("[")) name = name.Substring(1, name.Length - 2).Replace("]]", "]");
			string before = my.Database;
			try { my.ChangeDatabase(Resolve(name)); }
			catch (MySqlException e) { Error(e.Number, 16, e.Message); Done(doneToken, 2, 0, 0); return null; }
			EnvDb(my.Database, before);
		}
		return sql;
	}

	void Batch(byte[] d)
	{
		int h = d.Length < 4 ? 0 : BitConverter.ToInt32(d, 0);
		if (h < 4 || h > d.Length) h = 0;
		string sql = Use(Encoding.Unicode.GetString(d, h, d.Length - h), 0xFD);
		if (sql != null) Statements(sql, 0xFD, new List<Param>());
	}

	/// <summary>Runs sql with these parameters, split at the SET FMTONLY / NO_BROWSETABLE statements it holds, which set this
	/// session's options; false after an error.</summary>
	bool Statements(string sql, int token, List<Param> ps)
	{
		var sets = SetRx.Matches(sql);
		var parts = new List<string>();
		int at = 0;
		foreach (Match m in sets) { parts.Add(sql.Substring(at, m.Index - at)); at = m.Index + m.Length; }
		parts.Add(sql.Substring(at));
		int last = parts.FindLastIndex(p => p.Trim().Length > 0);
		for (int i = 0; i < parts.Count; i++)
		{
			var cmd = new MySqlCommand(parts[i], my);
			foreach (var p in ps.Where(p => p.Name.Length > 0)) cmd.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
			if (parts[i].Trim().Length > 0 && !Exec(cmd, token, i < last ? 1 : 0)) return false;
			if (i == sets.Count) break;
			bool on = sets[i].Groups[2].Value.Equals("on", StringComparison.OrdinalIgnoreCase);
			if (sets[i].Groups[1].Value.Equals("fmtonly", StringComparison.OrdinalIgnoreCase)) fmtOnly = on; else browse = on;
		}
		if (last < 0) Done(token, 0, 0, 0);
		return true;
	}

	void Infos()
	{
		lock (infos)
		{
			foreach (var e in infos) Error((int)e.ErrorCode, 0, e.Message, 0xAB);
			infos.Clear();
		}
	}

	/// <summary>Runs a command, sending its result sets and a closing DONE (or DONEINPROC, with more ORed in); false after an error.</summary>
	bool Exec(MySqlCommand cmd, int token, int more = 0)
	{
		try
		{
			using var r = cmd.ExecuteReader(fmtOnly ? System.Data.CommandBehavior.SchemaOnly : System.Data.CommandBehavior.Default);
			do
			{
				if (r.FieldCount == 0) continue;
				var schema = r.GetColumnSchema();
				var types = new TypeInfo[r.FieldCount];
				B(0x81); U16(types.Length);
				for (int i = 0; i < types.Length; i++)
				{
					types[i] = TypeInfo.ForColumn(r.GetFieldType(i), schema[i].NumericScale ?? 0);
					bool based = !string.IsNullOrEmpty(schema[i].BaseTableName);
					// Every column is flagged nullable, even a NOT NULL one, unlike SQL Server,
					// which reports each column's nullability.
					I32(0); U16(1 | (based ? 0x08 : 0) | (schema[i].IsAutoIncrement == true ? 0x10 : 0));
					WriteType(types[i]); BVar(r.GetName(i));
				}
				if (browse) BrowseInfo(schema);
				long rows = 0;
				for (; r.Read(); rows++)
				{
					B(0xD1);
					for (int i = 0; i < types.Length; i++) WriteValue(types[i], r.IsDBNull(i) ? null : r.GetValue(i));
					Pump(false);
				}
				Infos();
				Done(token, 0x11, 0xC1, rows);
			}
			while (r.NextResult());
			r.Close();
			Infos();
			int affected = r.RecordsAffected;
			Done(token, (affected >= 0 ? 0x10 : 0) | more, 0xC3, Math.Max(affected, 0));
			return true;
		}
		catch (MySqlException e)
		{
			Infos();
			Error(e.Number, 16, e.Message);
			Done(token, 2, 0, 0);
			return false;
		}
	}

	/// <summary>Browse-mode metadata: TABNAME (each base table as database.table) and COLINFO (table, expression, key, base name).</summary>
	void BrowseInfo(IReadOnlyList<System.Data.Common.DbColumn> schema)
	{
		var tables = schema.Where(c => !string.IsNullOrEmpty(c.BaseTableName)).Select(c => (Db: c.BaseSchemaName ?? "", c.BaseTableName)).Distinct().ToList();
		B(0xA4); U16(tables.Sum(t => 5 + 2 * (t.Db.Length + t.BaseTableName.Length)));
		foreach (var t in tables) { B(2); U16(t.Db.Length); Raw(Encoding.Unicode.GetBytes(t.Db)); U16(t.BaseTableName.Length); Raw(Encoding.Unicode.GetBytes(t.BaseTableName)); }
		bool Renamed(System.Data.Common.DbColumn c) => !string.IsNullOrEmpty(c.BaseColumnName) && c.BaseColumnName != c.ColumnName;
		B(0xA5); U16(schema.Sum(c => 3 + (Renamed(c) ? 1 + 2 * c.BaseColumnName.Length : 0)));
		for (int i = 0; i < schema.Count; i++)
		{
			var c = schema[i];
			int table = tables.IndexOf((c.BaseSchemaName ?? "", c.BaseTableName)) + 1;
			B(i + 1); B(table); B((table == 0 ? 0x04 : 0) | (c.IsKey == true ? 0x08 : 0) | (Renamed(c) ? 0x20 : 0));
			if (Renamed(c)) BVar(c.BaseColumnName);
		}
	}

	void WriteType(TypeInfo t)
	{
		B(t.Type);
		switch (t.Kind)
		{
			case 1: B(t.Len); if (t.Type is 0x6A or 0x6C) { B(t.Prec); B(t.Scale); } break;
			case 3: B(t.Scale); break;
			case 4: U16(t.Len); break;
			case 5: I32(t.Len); break;
			case 6: B(0); break;
		}
		if (t.HasColl) Raw(t.Coll ?? TypeInfo.DefaultColl);
	}

	void WriteValue(TypeInfo t, object v)
	{
		if (v == null || v is DBNull)
		{
			if (t.Plp) I64(-1);
			else if (t.Kind == 4) U16(0xFFFF);
			else if (t.Kind == 5) I32(-1);
			else if (t.Kind == 0) Raw(new byte[t.FixedLen]);
			else B(0);
			return;
		}
		byte[] b = t.Encode(v);
		if (t.Plp) { I64(b.Length); if (b.Length > 0) { I32(b.Length); Raw(b); } I32(0); }
		else if (t.Kind == 4) { if (b.Length > t.Len) b = b.Take(t.Len).ToArray(); U16(b.Length); Raw(b); }
		else if (t.Kind == 5) { I32(b.Length); Raw(b); }
		else if (t.Kind == 0) Raw(b);
		else { B(b.Length); Raw(b); }
	}

	void Rpc(byte[] d)
	{
		var r = new BinaryReader(new MemoryStream(d), Encoding.Unicode);
		int h = r.ReadInt32();
		r.BaseStream.Position = h < 4 || h > d.Length ? 0 : h;
		while (r.BaseStream.Position < d.Length)
		{
			int nameLen = r.ReadUInt16();
			// Of the procedure ids a client may send, only 10 (sp_executesql) is handled. Others,
			// such as those for sp_prepare or sp_execute, which SQL Server runs, end here as
			// "Could not find stored procedure".
			string name = nameLen != 0xFFFF ? Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2)) : r.ReadUInt16() is var id && id == 10 ? "sp_executesql" : "procedure id " + id;
			r.ReadUInt16();
			var ps = new List<Param>();
			while (r.BaseStream.Position < d.Length)
			{
				if (d[r.BaseStream.Position] is 0x80 or 0xFF) { r.ReadByte(); break; }
				var p = new Param { Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)), Status = r.ReadByte(), Ordinal = ps.Count };
				p.Ti = TypeInfo.Read(r);
				p.Value = p.Ti.ReadValue(r);
				ps.Add(p);
			}
			int more = r.BaseStream.Position < d.Length ? 1 : 0;
			bool ok = name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) ? ExecuteSql(ps) : Call(name, ps);
			Done(0xFE, (ok ? 0 : 2) | more, 0xE0, 0);
		}
	}

	bool ExecuteSql(List<Param> ps)
	{
		string sql = ps.Count > 0 ? Use(ps[0].Value as string ?? "", 0xFF) : "";
		var options = (fmtOnly, browse);
		bool ok = sql != null && Statements(sql, 0xFF, ps.Skip(1).ToList());
		(fmtOnly, browse) = options; // as in SQL Server, SET options inside sp_executesql end with it
		if (!ok) return false;
		// The return status is always 0, unlike SQL Server, which sends the procedure's RETURN
		// value.
		B(0x79); I32(0);
		return true;
	}

	/// <summary>Runs a procedure by name: in the named or current database, or a sp_/xp_ one from master.</summary>
	bool Call(string name, List<Param> ps)
	{
		var parts = name.Split('.').Select(s => s.Trim().TrimStart('[').TrimEnd(']').Replace("]]", "]")).ToArray();
		string proc = parts[^1], db = parts.Length >= 3 && parts[^3].Length > 0 ? parts[^3] : null;
		bool system = db == null && (proc.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) || proc.StartsWith("xp_", StringComparison.OrdinalIgnoreCase));
		var look = new MySqlCommand(@"SELECT r.ROUTINE_SCHEMA, r.ROUTINE_NAME, p.PARAMETER_NAME, p.PARAMETER_MODE FROM information_schema.ROUTINES r
			LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME AND p.ROUTINE_TYPE = 'PROCEDURE'
			WHERE r.ROUTINE_TYPE = 'PROCEDURE' AND r.ROUTINE_NAME = @p AND r.ROUTINE_SCHEMA IN (COALESCE(@d, DATABASE()), @m)
			ORDER BY r.ROUTINE_SCHEMA = COALESCE(@d, DATABASE()) DESC, p.ORDINAL_POSITION", my);
		look.Parameters.AddWithValue("@p", proc);
		look.Parameters.AddWithValue("@d", (object)db ?? DBNull.Value);
		look.Parameters.AddWithValue("@m", system ? "master" : "");
		string schema = null;
		var formal = new List<(string Name, string Mode)>();
		using (var r = look.ExecuteReader())
		{
			while (r.Read())
			{
				if (schema == null) { schema = r.GetString(0); proc = r.GetString(1); }
				else if (r.GetString(0) != schema) break;
				if (!r.IsDBNull(2)) formal.Add((r.GetString(2), r.GetString(3)));
			}
		}
		if (schema == null) { Error(2812, 16, $"Could not find stored procedure '{name}'."); return false; }
		var stray = ps.FirstOrDefault(p => p.Name.Length > 0 && !formal.Any(f => f.Name.Equals(p.Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase)));
		if (stray != null) { Error(8145, 16, $"{stray.Name} is not a parameter for procedure {proc}."); return false; }

		var cmd = new MySqlCommand("", my);
		var sql = new StringBuilder("SET @caller_db = DATABASE(); ");
		var args = new List<string>();
		var outs = new List<(Param P, string Var)>();
		for (int i = 0; i < formal.Count; i++)
		{
			var p = ps.FirstOrDefault(x => x.Name.TrimStart('@').Equals(formal[i].Name, StringComparison.OrdinalIgnoreCase))
				?? (i < ps.Count && ps[i].Name.Length == 0 ? ps[i] : null);
			cmd.Parameters.AddWithValue("@sbp" + i, p?.Value ?? DBNull.Value);
			if (formal[i].Mode == "IN") { args.Add("@sbp" + i); continue; }
			sql.Append($"SET @sbo{i} = @sbp{i}; ");
			args.Add("@sbo" + i);
			if (p != null && (p.Status & 1) != 0) outs.Add((p, "@sbo" + i));
		}
		sql.Append($"CALL `{schema.Replace("`", "``")}`.`{proc.Replace("`", "``")}`({string.Join(", ", args)})");
		cmd.CommandText = sql.ToString();
		if (!Exec(cmd, 0xFF)) return false;
		var values = new object[outs.Count];
		if (outs.Count > 0)
		{
			using var r = new MySqlCommand("SELECT " + string.Join(", ", outs.Select(x => x.Var)), my).ExecuteReader();
			r.Read();
			r.GetValues(values);
		}
		B(0x79); I32(0);
		for (int i = 0; i < outs.Count; i++)
		{
			var p = outs[i].P;
			B(0xAC); U16(p.Ordinal); BVar(p.Name); B(1); I32(0); U16(1); WriteType(p.Ti); WriteValue(p.Ti, values[i]);
		}
		return true;
	}
}
