using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends HTTP POSTs with WWW from a coroutine and hands the answer to a callback. The object is
/// made on the first request and kept across scene loads. The callback is called once for every
/// request, also when it fails (no answer, an HTTP error status).
/// </summary>
public class HttpManager : MonoBehaviour
{
	public enum HttpStatus
	{
		Ok,
		// No answer: the connection failed.
		NetworkError,
		// The server answered with an HTTP error status.
		ServerError,
		// The answer could not be read (not the JSON that was asked for).
		InvalidResponse,
	}

	public delegate void CallbackHttp(HttpStatus httpStatus, string text);

	static HttpManager s_instance;

	static HttpManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("HttpManager").AddComponent<HttpManager>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>POSTs body to url with the headers; callBack gets the status and the answer's text.</summary>
	public static void Post(string url, byte[] body, Dictionary<string, string> headers, CallbackHttp callBack)
	{
		Instance.StartCoroutine(Instance.Send(url, body, headers, callBack));
	}

	IEnumerator Send(string url, byte[] body, Dictionary<string, string> headers, CallbackHttp callBack)
	{
		WWW www = new WWW(url, body, headers);
		yield return www;

		HttpStatus status = HttpStatus.Ok;
		if (!string.IsNullOrEmpty(www.error))
		{
			// WWW's error starts with the HTTP status code when the server answered.
			int code;
			if (www.error.Length >= 3 && int.TryParse(www.error.Substring(0, 3), out code))
			{
				status = HttpStatus.ServerError;
			}
			else
			{
				status = HttpStatus.NetworkError;
			}
			Debug.LogWarning("HttpManager: " + url + " : " + www.error);
		}

		callBack(status, www.text);
	}
}
