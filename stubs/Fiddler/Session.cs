// A plain stand-in for the Fiddler host program: a session as the connection simulator reads and
// changes it, written from its callers. Not Fiddler's own code.
namespace Fiddler
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Text;

	/// <summary>
	/// One request and its response, with the flags that extensions set on it.
	/// </summary>
	public class Session
	{
		public string url;
		public int responseCode;
		public byte[] requestBodyBytes;
		public byte[] responseBodyBytes;
		public Request oRequest;
		public Response oResponse = new Response();
		public SessionTimers Timers = new SessionTimers();

		/// <summary>
		/// The requests file line this session came from, so that Replay can issue it again.
		/// </summary>
		internal string line;

		private Dictionary<string, string> flags = new Dictionary<string, string>();

		public Session(string url, int requestBytes)
		{
			this.url = url;
			this.requestBodyBytes = new byte[requestBytes];
			this.oRequest = new Request(this);
			this.oRequest.headers = new Headers("GET " + url + " HTTP/1.1\r\nContent-Length: " + requestBytes + "\r\n\r\n");
		}

		/// <summary>
		/// A flag's value, or null when it is not set.
		/// </summary>
		public string this[string name]
		{
			get
			{
				string value;
				flags.TryGetValue(name, out value);
				return value;
			}
			set
			{
				flags[name] = value;
			}
		}

		internal void SetResponse(int code, string text, byte[] body)
		{
			this.responseCode = code;
			this.responseBodyBytes = body;
			this.oResponse.headers = new Headers("HTTP/1.1 " + code + " " + text + "\r\nContent-Length: " + body.Length + "\r\n\r\n");
		}

		internal void SetResponse(int code, int responseBytes)
		{
			SetResponse(code, ((HttpStatusCode)code).ToString(), new byte[responseBytes]);
		}
	}

	public class Request
	{
		private Session session;
		public Headers headers;

		internal Request(Session session)
		{
			this.session = session;
		}

		/// <summary>
		/// Answers the request here with this code, status text and body; it never reaches the
		/// server.
		/// </summary>
		public void FailSession(int code, string text, string body)
		{
			session.SetResponse(code, text, Encoding.ASCII.GetBytes(body));
		}
	}

	public class Response
	{
		public Headers headers;
	}

	/// <summary>
	/// A plain header block.
	/// </summary>
	public class Headers
	{
		private string block;

		internal Headers(string block)
		{
			this.block = block;
		}

		public int ByteCount()
		{
			return Encoding.ASCII.GetByteCount(block);
		}
	}

	public class SessionTimers
	{
		public DateTime ClientBeginRequest;
		public DateTime FiddlerBeginRequest;
		public DateTime ServerGotRequest;
		public DateTime ServerBeginResponse;
		public DateTime ClientBeginResponse;
		public DateTime ClientDoneResponse;
	}
}
