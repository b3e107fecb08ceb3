/*
 * Maps one row to a group index and name, with the column names drawn from the Key enum.
 */
using System.Collections.Generic;

public class RunGroupIndex : RecordBase<RunGroupIndex>
{
	enum Key
	{
		index_no,
		name,
	}

	public RunGroupIndex(Dictionary<string, string> record)
	{
		// Key.index_no.ToString() yields the text "index_no", so renaming an enum member changes
		// which column is read.
		this.index	= record[Key.index_no.ToString()].ToInt();
		this.name	= record[Key.name.ToString()];
	}

	public int index { get; private set; }
	public string name { get; private set; }

	public static implicit operator RunGroupIndex( Dictionary<string, string> record )
	{
		return new RunGroupIndex( record );
	}
}
