/*
 * Declares access to the email, the access token, an asynchronous ID token request, and rationale
 * text.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	internal interface TokenClient
	{
		string GetEmail();

		string GetAccessToken();

		void GetIdToken(string serverClientId, Action<string> idTokenCallback);

		void SetRationale(string rationale);
	}
}
