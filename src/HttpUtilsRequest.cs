/*
 * Adds response-handling settings to Request: expected status, success and error callbacks, and
 * retry and timeout options; the class only holds data.
 */
using System;
using System.Net;
using BountyStars.Api.State.Errors.Responses;

public class HttpUtilsRequest : Request
{
    public HttpStatusCode ExpectedStatus;
    public Action<string> Callback;
    public Func<ErrorResponse, bool> ErrorCallback;
    public Func<string, bool> ContentUpdateCallback;
    public bool Unauthorised;
    public int ChokeRetries;
    public bool AutoRetry;
    public int RetryWaitTime = 2;
    public float IncreasedTimeout = 1.0f;
    public bool HideSpinner; 
}
