/*
 * Builds localized text for purchase outcomes. Success gets a fixed title and body pair. Failure
 * prefers a game text looked up from a numeric code in the message and otherwise falls back to a
 * cancellation text. A receive failure gets a fixed line followed by the API error code.
 */
using UnityEngine;
using System.Collections.Generic;
using Kuchen;

public class UtilLanguage
{
    static string GetTextFromString(string message)
    {
        if (message == string.Empty || message.Length == 0)
        {
            return string.Empty;
        }

        // The message must be a decimal integer, since int.Parse throws on anything else. Codes of
        // zero or below give an empty string.
        int errorCode = int.Parse(message);

        if (errorCode > 0)
        {
            return GameData.language.GetText((Language.TextKey)errorCode);
        }

        return string.Empty;
    }

    public static Dictionary<string, string> GetTextPurchaseSucceed()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("title", L10n.Get("購入完了"));
        dic.Add("body", L10n.Get("きんのたまの購入が完了しました。ありがとうございます。"));
        return dic;
    }

    public static string GetTextPurchaseFailed(string message)
    {
        // An empty result covers both an empty message and a non-positive code, so for example "0"
        // falls through to the cancellation text.
        string errorText = GetTextFromString(message);
        if (errorText != string.Empty)
        {
            return errorText;
        }
        return L10n.Get("購入手続きがキャンセルされました");
    }

    public static string GetTextPurchaseRequestFailed(string apiFailedCode)
    {
        // Gives the failure text, a newline, then the error-code label with the code right after
        // it, e.g. "500" ends the second line.
        return string.Format("{0}\n{1}{2}", L10n.Get("受け取りに失敗しました"), L10n.Get("エラーコード："), apiFailedCode);
    }
}
