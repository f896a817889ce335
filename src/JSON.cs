using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Sends a request query to a server route and hands the parsed answer to a callback.
///
/// Wire format (one HTTP POST to the route's full URL, Config.URL_*):
/// - Plain request: body = the query dictionary as JSON text (UTF-8),
///   header "Content-Type: application/json".
/// - Encrypted request (post with encrypt = true): body = base64 text of the query's JSON text (UTF-8
///   bytes) encrypted with Aes.Encrypt of the given Aes.Type, header "Content-Type: text/plain" and a header
///   "X-Encrypted: Default" (or "X-Encrypted: Simple"), naming the Aes.Type.
/// - Answer: plain JSON text, one object (e.g. {"success":true,"status":200,"timestamp":ms,...}), never encrypted;
///   its "timestamp" (the server's time, milliseconds since 1970) syncs Timef.
/// - The session is a cookie that the server sets in its answers (Set-Cookie); the client's HTTP
///   connection sends it back with each later request.
///
/// The callback is called once per request: (Ok, answer) when the server answered with a JSON object;
/// on a failure (no answer: NetworkError; an HTTP error status: ServerError; an answer that is not a
/// JSON object: InvalidResponse) with the answer when the error's body is a JSON object, otherwise
/// with an empty JSONObject.
/// </summary>
public class JSON
{
	public delegate void CallbackJSON(HttpManager.HttpStatus httpStatus, JSONObject data);

	public static void post(string url, Dictionary<string, object> query, CallbackJSON callBack)
	{
		post(url, query, callBack, Aes.Type.Default, false);
	}

	public static void post(string url, Dictionary<string, object> query, CallbackJSON callBack, Aes.Type type, bool encrypt)
	{
		string text = JsonConvert.SerializeObject(query);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		byte[] body;
		if (encrypt)
		{
			byte[] encrypted;
			Aes.Encrypt(Encoding.UTF8.GetBytes(text), type, out encrypted);
			body = Encoding.UTF8.GetBytes(Convert.ToBase64String(encrypted));
			headers.Add("Content-Type", "text/plain");
			headers.Add("X-Encrypted", type.ToString());
		}
		else
		{
			body = Encoding.UTF8.GetBytes(text);
			headers.Add("Content-Type", "application/json");
		}

		HttpManager.Post(url, body, headers, (HttpManager.HttpStatus httpStatus, string answer) => {
			JSONObject data = null;
			try
			{
				data = new JSONObject(answer);
			}
			catch (JsonException)
			{
				if (httpStatus == HttpManager.HttpStatus.Ok)
				{
					httpStatus = HttpManager.HttpStatus.InvalidResponse;
				}
				data = new JSONObject("{}");
			}
			// Every answer's entities are applied before the caller reads them (User.Login reads myInfo).
			if (data.Get("timestamp") != null)
			{
				Timef.timestamp = data.GetLong("timestamp");
			}
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				User.UpdateMyInfo(data);
				EFC.UpdateEFCData(data);
			}
			if (callBack != null)
			{
				callBack(httpStatus, data);
			}
		});
	}
}
