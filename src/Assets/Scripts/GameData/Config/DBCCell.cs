/*
 * Typed table cells built from a type name and a text value. type() maps the name to a code, and
 * create() parses the text into the matching subclass. Each subclass keeps a single value of its
 * own type and converts it on every read or write through C# casts, or through parsing and
 * formatting for strings. Narrowing conversions therefore wrap or truncate. TNull acts as an inert
 * cell: it reads as zero and ignores writes. setDBCCell copies any cell into another by reading
 * the source with the getter for the target's own type.
 */
using System;
using System.Globalization;

public abstract class DBCCell
{
	/// <summary>
	/// type() returns this code for a null or unrecognised name, and create() turns it into the
	/// Null cell.
	/// </summary>
	public const byte Invalid = 0XFF;
	public const byte BYTE = 0;
	public const byte SHORT = 1;
	public const byte INT = 2;
	public const byte LONG = 3;
	public const byte FLOAT = 4;
	public const byte DOUBLE = 5;
	public const byte STRING = 6;

	public abstract byte byteVal();

	public abstract short shortVal();

	public abstract int intVal();

	public abstract long longVal();

	public abstract float floatVal();

	public abstract double doubleVal();

	public abstract string strVal();

	public abstract void byteVal(byte v);

	public abstract void shortVal(short v);

	public abstract void intVal(int v);

	public abstract void longVal(long v);

	public abstract void floatVal(float v);

	public abstract void doubleVal(double v);

	public abstract void strVal(string v);

	public abstract void setDBCCell(DBCCell v);

	protected DBCCell()
	{
	}

	/// <summary>
	/// A single shared instance is returned by create() for every unknown type code, so a change
	/// made to it would be seen by all of those callers.
	/// </summary>
	public static DBCCell Null = new TNull();

	/// <summary>
	/// Static fields initialise in textual order, so Null must stay declared above this line.
	/// Otherwise Nil would copy a null reference.
	/// </summary>
	public static DBCCell Nil = DBCCell.Null;

	/// <summary>
	/// The match ignores case through ToLower, so "INT" and "Int" both give 2. A null name returns
	/// Invalid before ToLower can throw.
	/// </summary>
	public static byte type(string s)
	{
		if (s == null)
		{
			return 0XFF;
		}
		if (s.ToLower().Equals("byte"))
		{
			return 0;
		}
		if (s.ToLower().Equals("short"))
		{
			return 1;
		}
		if (s.ToLower().Equals("int"))
		{
			return 2;
		}
		if (s.ToLower().Equals("long"))
		{
			return 3;
		}
		if (s.ToLower().Equals("float"))
		{
			return 4;
		}
		if (s.ToLower().Equals("double"))
		{
			return 5;
		}
		if (s.ToLower().Equals("string"))
		{
			return 6;
		}
		return 0XFF;
	}

	/// <summary>
	/// Parsing exceptions are not caught, so text that is malformed or out of range throws. For
	/// example, "300" with type 0 overflows byte. Float and double are parsed with the invariant
	/// culture, so "1.5" means one and a half whatever the device locale.
	/// </summary>
	public static DBCCell create(string v, byte type)
	{
		switch (type)
		{
		case 0:
		{
			return new TByte(byte.Parse(v));
		}
		case 1:
		{
			return new TShort(short.Parse(v));
		}
		case 2:
		{
			return new TInt(int.Parse(v));
		}
		case 3:
		{
			return new TLong(long.Parse(v));
		}
		case 4:
		{
			return new TFloat(float.Parse(v, CultureInfo.InvariantCulture));
		}
		case 5:
		{
			return new TDouble(double.Parse(v, CultureInfo.InvariantCulture));
		}
		case 6:
		{
			return new TString(v);
		}
		}
		// Reached for Invalid or any code above 6.
		return DBCCell.Null;
	}
}

public class TNull : DBCCell
{
	public TNull()
	{
	}

	public override byte byteVal()
	{
		return 0;
	}

	public override short shortVal()
	{
		return 0;
	}

	public override int intVal()
	{
		return 0;
	}

	public override long longVal()
	{
		return 0L;
	}

	public override float floatVal()
	{
		return 0f;
	}

	public override double doubleVal()
	{
		return 0.0;
	}

	public override string strVal()
	{
		// The literal text "null" is returned, not a null reference, so string callers always get
		// a value.
		return "null";
	}

	/// <summary>
	/// All setters on TNull are no-ops, so writing to the shared Null cell never changes it.
	/// </summary>
	public override void byteVal(byte v)
	{
	}

	public override void shortVal(short v)
	{
	}

	public override void intVal(int v)
	{
	}

	public override void longVal(long v)
	{
	}

	public override void floatVal(float v)
	{
	}

	public override void doubleVal(double v)
	{
	}

	public override void strVal(string v)
	{
	}

	public override void setDBCCell(DBCCell v)
	{
	}
}

public class TByte : DBCCell
{
	private byte val;

	public TByte(byte v)
	{
		this.val = v;
	}

	public override byte byteVal()
	{
		return this.val;
	}

	/// <summary>
	/// Every read from TByte widens the value, so no information is lost.
	/// </summary>
	public override short shortVal()
	{
		return this.val;
	}

	public override int intVal()
	{
		return this.val;
	}

	public override long longVal()
	{
		return this.val;
	}

	public override float floatVal()
	{
		return this.val;
	}

	public override double doubleVal()
	{
		return this.val;
	}

	public override string strVal()
	{
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		this.val = v;
	}

	/// <summary>
	/// Narrowing casts run unchecked and keep only the low 8 bits. For example, 300 stores 44 (300
	/// - 256).
	/// </summary>
	public override void shortVal(short v)
	{
		this.val = (byte)v;
	}

	public override void intVal(int v)
	{
		this.val = (byte)v;
	}

	public override void longVal(long v)
	{
		this.val = (byte)v;
	}

	public override void floatVal(float v)
	{
		// A float is truncated toward zero, so 2.7f stores 2.
		this.val = (byte)v;
	}

	public override void doubleVal(double v)
	{
		this.val = (byte)v;
	}

	/// <summary>
	/// Throws if the text is not a byte in the range 0 to 255.
	/// </summary>
	public override void strVal(string v)
	{
		this.val = byte.Parse(v);
	}

	/// <summary>
	/// The source is converted with its own byteVal. A TString source holding "12" gives 12, while
	/// a TNull source gives 0.
	/// </summary>
	public override void setDBCCell(DBCCell v)
	{
		this.val = v.byteVal();
	}
}

public class TShort : DBCCell
{
	private short val;

	public TShort(short v)
	{
		this.val = v;
	}

	/// <summary>
	/// The short wraps to its low 8 bits, so 258 reads as 2.
	/// </summary>
	public override byte byteVal()
	{
		return (byte)this.val;
	}

	public override short shortVal()
	{
		return this.val;
	}

	public override int intVal()
	{
		return this.val;
	}

	public override long longVal()
	{
		return this.val;
	}

	public override float floatVal()
	{
		return this.val;
	}

	public override double doubleVal()
	{
		return this.val;
	}

	public override string strVal()
	{
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		this.val = v;
	}

	public override void shortVal(short v)
	{
		this.val = v;
	}

	public override void intVal(int v)
	{
		// An int wraps to its low 16 bits, so 70000 stores 4464 (70000 - 65536).
		this.val = (short)v;
	}

	public override void longVal(long v)
	{
		this.val = (short)v;
	}

	public override void floatVal(float v)
	{
		this.val = (short)v;
	}

	public override void doubleVal(double v)
	{
		this.val = (short)v;
	}

	public override void strVal(string v)
	{
		this.val = short.Parse(v);
	}

	public override void setDBCCell(DBCCell v)
	{
		this.val = v.shortVal();
	}
}

/// <summary>
/// Holds an int; reads as byte or short wrap the value, and reads as the wider types widen it.
/// </summary>
public class TInt : DBCCell
{
	private int val;

	public TInt(int v)
	{
		this.val = v;
	}

	public override byte byteVal()
	{
		return (byte)this.val;
	}

	public override short shortVal()
	{
		return (short)this.val;
	}

	public override int intVal()
	{
		return this.val;
	}

	public override long longVal()
	{
		return (long)this.val;
	}

	public override float floatVal()
	{
		// A float keeps only 24 bits of precision, so 16777217 reads as 16777216.
		return (float)this.val;
	}

	public override double doubleVal()
	{
		return this.val;
	}

	public override string strVal()
	{
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		this.val = v;
	}

	public override void shortVal(short v)
	{
		this.val = v;
	}

	public override void intVal(int v)
	{
		this.val = v;
	}

	/// <summary>
	/// A long wraps to its low 32 bits when stored.
	/// </summary>
	public override void longVal(long v)
	{
		this.val = (int)v;
	}

	public override void floatVal(float v)
	{
		this.val = (int)v;
	}

	public override void doubleVal(double v)
	{
		this.val = (int)v;
	}

	public override void strVal(string v)
	{
		this.val = int.Parse(v);
	}

	public override void setDBCCell(DBCCell v)
	{
		this.val = v.intVal();
	}
}

public class TLong : DBCCell
{
	private long val;

	public TLong(long v)
	{
		this.val = v;
	}

	public override byte byteVal()
	{
		return (byte)this.val;
	}

	public override short shortVal()
	{
		return (short)this.val;
	}

	/// <summary>
	/// Reads as byte, short or int keep only the low bits of the long.
	/// </summary>
	public override int intVal()
	{
		return (int)this.val;
	}

	public override long longVal()
	{
		return this.val;
	}

	public override float floatVal()
	{
		// Large longs lose precision here, as with TInt.floatVal.
		return (float)this.val;
	}

	public override double doubleVal()
	{
		return (double)this.val;
	}

	public override string strVal()
	{
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		this.val = (long)v;
	}

	public override void shortVal(short v)
	{
		this.val = (long)v;
	}

	public override void intVal(int v)
	{
		this.val = (long)v;
	}

	public override void longVal(long v)
	{
		this.val = v;
	}

	public override void floatVal(float v)
	{
		this.val = (long)v;
	}

	public override void doubleVal(double v)
	{
		this.val = (long)v;
	}

	public override void strVal(string v)
	{
		this.val = long.Parse(v);
	}

	public override void setDBCCell(DBCCell v)
	{
		this.val = v.longVal();
	}
}

public class TFloat : DBCCell
{
	private float val;

	public TFloat(float v)
	{
		this.val = v;
	}

	public override byte byteVal()
	{
		return (byte)this.val;
	}

	public override short shortVal()
	{
		return (short)this.val;
	}

	public override int intVal()
	{
		// The conversion truncates toward zero, so -2.7f reads as -2.
		return (int)this.val;
	}

	public override long longVal()
	{
		return (long)this.val;
	}

	public override float floatVal()
	{
		return this.val;
	}

	public override double doubleVal()
	{
		return (double)this.val;
	}

	public override string strVal()
	{
		// Formatting follows the current culture because the value is concatenated without a
		// format provider.
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		this.val = (float)v;
	}

	public override void shortVal(short v)
	{
		this.val = (float)v;
	}

	public override void intVal(int v)
	{
		this.val = (float)v;
	}

	public override void longVal(long v)
	{
		this.val = (float)v;
	}

	public override void floatVal(float v)
	{
		this.val = v;
	}

	public override void doubleVal(double v)
	{
		this.val = (float)v;
	}

	public override void strVal(string v)
	{
		// This parse takes no culture argument, unlike create() and TString.floatVal.
		this.val = float.Parse(v);
	}

	public override void setDBCCell(DBCCell v)
	{
		this.val = v.floatVal();
	}
}

public class TDouble : DBCCell
{
	private double val;

	public TDouble(double v)
	{
		this.val = v;
	}

	public override byte byteVal()
	{
		// A double is truncated toward zero before it is narrowed, so 3.9 reads as 3.
		return (byte)this.val;
	}

	public override short shortVal()
	{
		return (short)this.val;
	}

	public override int intVal()
	{
		return (int)this.val;
	}

	public override long longVal()
	{
		return (long)this.val;
	}

	public override float floatVal()
	{
		return (float)this.val;
	}

	public override double doubleVal()
	{
		return this.val;
	}

	public override string strVal()
	{
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		this.val = (double)v;
	}

	public override void shortVal(short v)
	{
		this.val = (double)v;
	}

	public override void intVal(int v)
	{
		this.val = (double)v;
	}

	public override void longVal(long v)
	{
		this.val = (double)v;
	}

	public override void floatVal(float v)
	{
		this.val = (double)v;
	}

	public override void doubleVal(double v)
	{
		this.val = v;
	}

	public override void strVal(string v)
	{
		this.val = double.Parse(v);
	}

	public override void setDBCCell(DBCCell v)
	{
		this.val = v.doubleVal();
	}
}

/// <summary>
/// Stores the raw text. Each numeric read parses it again, so the cost and any format error arise
/// on every call rather than once at construction.
/// </summary>
public class TString : DBCCell
{
	private string val;

	public TString(string v)
	{
		this.val = v;
	}

	public override byte byteVal()
	{
		// Throws unless the text is an integer in the range 0 to 255.
		return byte.Parse(this.val);
	}

	public override short shortVal()
	{
		return short.Parse(this.val);
	}

	public override int intVal()
	{
		return int.Parse(this.val);
	}

	public override long longVal()
	{
		return long.Parse(this.val);
	}

	public override float floatVal()
	{
		// The invariant culture is used so that a decimal point is always read as "."; a comma
		// decimal separator is not.
		return float.Parse(this.val, CultureInfo.InvariantCulture);
	}

	public override double doubleVal()
	{
		return double.Parse(this.val, CultureInfo.InvariantCulture);
	}

	public override string strVal()
	{
		// Concatenation turns a stored null into an empty string, so this never returns null.
		return string.Empty + this.val;
	}

	public override void byteVal(byte v)
	{
		// Numbers are stored as their decimal text, so a later intVal parses them back. For
		// example, 7 becomes "7" and reads back as 7.
		this.val = string.Empty + (int)v;
	}

	public override void shortVal(short v)
	{
		this.val = string.Empty + (int)v;
	}

	public override void intVal(int v)
	{
		this.val = string.Empty + v;
	}

	public override void longVal(long v)
	{
		this.val = string.Empty + v;
	}

	public override void floatVal(float v)
	{
		this.val = string.Empty + v;
	}

	public override void doubleVal(double v)
	{
		this.val = string.Empty + v;
	}

	public override void strVal(string v)
	{
		this.val = string.Empty + v;
	}

	public override void setDBCCell(DBCCell v)
	{
		// The source's strVal decides the text, so a TNull source stores "null", which later
		// numeric reads cannot parse.
		this.val = v.strVal();
	}
}
