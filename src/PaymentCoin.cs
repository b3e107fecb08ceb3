/*
 * Turns one string-keyed payment coin row into a typed record, parsing id, coin_num and sort as
 * integers in the constructor and offering an implicit conversion from the raw row.
 */
using System.Collections.Generic;

using UnityEngine;

public class PaymentCoin : RecordBase<PaymentCoin>
{
	public PaymentCoin(Dictionary<string, string> record)
	{
		this.id         = int.Parse( record["id"] );
		this.product_id = record["product_id"];
		this.name       = record["name"];
		this.coin_num   = int.Parse( record["coin_num"] );
		// price stays the raw text, so no number parsing or format check applies to it.
		this.price		= record["price"];
		this.sort		= int.Parse( record["sort"] );
	}

	public int id { get; private set; }
	public string product_id { get; private set; }
	public string name { get; private set; }
	public int coin_num { get; private set; }
	public string price { get; private set; }
	public int sort { get; private set; }

	public static implicit operator PaymentCoin( Dictionary<string, string> record )
	{
		return new PaymentCoin( record );
	}
}
