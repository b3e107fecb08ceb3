/*
 * Keeps a lookup from numeric error codes to localized text. The constructor converts a raw object
 * list through Util.ConvertListObjectToDictionary and passes it to UpdateLanguage. UpdateLanguage
 * can be called again later to add or replace entries. GetText returns an empty string for any
 * code never loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class Language{
	
	public enum TextKey{
		ERROR_TYPE_7001	=	7001,
		ERROR_TYPE_7002	=	7002,
		ERROR_TYPE_7003	=	7003,
		ERROR_TYPE_7004	=	7004,
		ERROR_TYPE_7005	=	7005,
		ERROR_TYPE_7006	=	7006,
		ERROR_TYPE_7007	=	7007,
		ERROR_TYPE_8001	=	8001,
		ERROR_TYPE_8002	=	8002,
		ERROR_TYPE_8003	=	8003,
		ERROR_TYPE_8004	=	8004,
		ERROR_TYPE_9001	=	9001,
		ERROR_TYPE_9002	=	9002,
		ERROR_TYPE_9003	=	9003,
		ERROR_TYPE_9004	=	9004
	}

	public enum Country{
		
		JP	=	1,
		US	=	2,
		ES	=	3
	}
	
	/// <summary>
	/// Filled only by UpdateLanguage. Each record's "code" value is cast to TextKey, so codes
	/// outside the listed members are stored as well.
	/// </summary>
	Dictionary<TextKey, string> localizeLanguage = new Dictionary<TextKey, string>();
	
	public Language(List<object> records)
	{
		var data = Util.ConvertListObjectToDictionary(records);
		this.UpdateLanguage(data);
	}
	
	public void UpdateLanguage(List<Dictionary<string,object>> records){
		
		foreach( var record in records) {
			// Uses indexer assignment, so a repeated code overwrites the earlier text instead of
			// throwing. A missing "code" or "text" key, or a non-numeric code, throws.
			this.localizeLanguage[(TextKey)int.Parse(record["code"].ToString())] = record["text"].ToString();
		}
	}
	
	public string GetText(TextKey key){
		if (this.localizeLanguage.ContainsKey(key)){
			return this.localizeLanguage[key];
		}
		return string.Empty;
	}
}
