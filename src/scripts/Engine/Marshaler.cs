/*
 * Defines two data records and a marshaler that writes them to and reads them from a networking
 * Message. ppv1 holds three ppcv1 entries, all created in its constructor, and ppmar writes those
 * entries in index order followed by ero, pu and ps, reading them back in exactly that order.
 */
using Nettention.Proud;

public class ppcv1
{
	public int cid;
	public short lev;
	public short ect;
	public byte stt;
	public int iect;
	public int[] iid = new int[4];
	public int ssq;
	public int cst;
};

public class ppv1
{
	/// <summary>
	/// Fixed at three entries; the constructor, Read and Write each loop exactly three times, so a
	/// size change must reach all three.
	/// </summary>
	public ppcv1[] c = new ppcv1[3];
	public int ps;
	public int ero;
	public string pu = System.String.Empty;



	public ppv1()
	{
		for (int i = 0; i < 3; i++)
			c[i] = new ppcv1();
	}

};

public class ppmar : Marshaler
{

	/// <summary>
	/// The order on the wire is cid, cst, ect, iect, the four iid values, lev, stt, ssq, which is
	/// not declaration order; Read and Write must change together. A false return leaves value
	/// partly filled.
	/// </summary>
	public static bool Read(Message message, out ppcv1 value)
	{
		value = new ppcv1();
		if (message.Read(out value.cid) &&
			message.Read(out value.cst) &&
			message.Read(out value.ect) &&
			message.Read(out value.iect))
		{
			for (int i = 0; i < 4; i++)
				if (!message.Read(out value.iid[i]))
					return false;

			if (message.Read(out value.lev) &&
				message.Read(out value.stt) &&
				message.Read(out value.ssq))
			return true;
		}
		return false;
	}
	
	public static void Write(Message message, ppcv1 value)
	{
		message.Write(value.cid);
		message.Write(value.cst);
		message.Write(value.ect);
		message.Write(value.iect);

		for (int i = 0; i < 4; i++)
			message.Write(value.iid[i]);

		message.Write(value.lev);
		message.Write(value.stt);
		message.Write(value.ssq);
	}

	public static bool Read(Message message, out ppv1 value)
	{
		value = new ppv1();
		for (int i = 0; i < 3; i++)
			if (!Read(message, out value.c[i]))
				return false;

		if (message.Read(out value.ero) &&
			message.Read(out value.pu) &&
			message.Read(out value.ps))
			return true;

		return false;
	}

	public static void Write(Message message, ppv1 value)
	{
		for (int i = 0; i < 3; i++)
			Write(message, value.c[i]);

		message.Write(value.ero);
		message.Write(value.pu);
		message.Write(value.ps);
	}
};
