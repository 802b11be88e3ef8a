// Replacement for Best HTTP: reads a file address from disk and fetches an http or https one with HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BestHTTP;

public delegate void OnRequestFinishedDelegate(HTTPRequest request, HTTPResponse response);

public enum HTTPRequestStates
{
    Finished,
    Error,
    Aborted,
    ConnectionTimedOut,
    TimedOut
}

public class HTTPResponse
{
    public int StatusCode;
    public string Message;
    public byte[] Data;
    public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
    public string DataAsText => Encoding.UTF8.GetString(Data);
}

public class HTTPRequest
{
    static HttpClient client = new HttpClient();
    Uri uri;
    OnRequestFinishedDelegate callback;
    public object Tag;
    public HTTPRequestStates State;
    public Exception Exception;

    public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
    {
        this.uri = uri;
        this.callback = callback;
    }

    /// <summary>
    /// Send blocks until the response is read and calls the callback before returning, unlike Best
    /// HTTP, which sends in the background and calls back later.
    /// </summary>
    public void Send()
    {
        HTTPResponse response = new HTTPResponse { StatusCode = 200, Message = "OK" };
        try
        {
            if (uri.IsFile)
                response.Data = File.ReadAllBytes(uri.LocalPath);
            else
            {
                HttpResponseMessage message = client.GetAsync(uri).GetAwaiter().GetResult();
                response.StatusCode = (int)message.StatusCode;
                response.Message = message.ReasonPhrase;
                response.Data = message.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
        }
        catch (Exception e)
        {
            State = e is TaskCanceledException ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
            Exception = e;
            response = null;
        }
        callback(this, response);
    }
}
