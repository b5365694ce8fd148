/*
 * Request and response shapes for the HTTP layer. A request carries a path or custom URL, the
 * method, data, headers, timeout, encoding, and progress and response callbacks; a response links
 * back to its request through Origin.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;
using System;

namespace Quarelio.Unity.Network.Http {

	public interface IHttpRequest {

		int RedirectLimit { get; set; }   //gioi han chuyen huong

		string CustomUrl { get; set; }    // hard code url

		string Path { get; set; }

		float TimeOut { get; set; }

		HttpMethod Method { get; set; }

		IDictionary RequestData { get; set; }

		/// <summary>
		/// Headers has no setter, so it can only be filled through the returned dictionary.
		/// </summary>
		IDictionary Headers { get; }

		Action<int> OnProgress { get; set; }

		Action<IHttpResponse> OnResponse { get; set; }

		HttpEncoding Encoding { get; set; }
	}

	public interface IHttpResponse {

		int Status { get; set; }

		string Error { get; set; }

		object Data { get; set; }

		string Content { get; set; }

		Dictionary<string, string> Headers { get; set; }

		HttpResult GetError();

		/// <summary>
		/// Gets or sets the origin.
		/// </summary>
		/// <value>The origin.</value>
		IHttpRequest Origin { get; set; }
	}
}
