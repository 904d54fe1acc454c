/*
 * Sends protobuf-encoded API requests through BestHTTP and returns each outcome as an RSG promise.
 * Send first asks the request-info service for the base API route. An upgrade-required route
 * becomes a ClientRequiresUpdateException; otherwise Send hands the combined URI to RealSend.
 * RealSend builds and sends the HTTPRequest, and its completion callback first lets
 * TryRetryRequest resend that same request. If no resend happens, the callback deserializes the
 * body, passes successful responses to the service's response handler and resolves, or rejects
 * with an error. Retry settings are instance state set by the fluent Retry, WaitAndRetry and
 * StopRetry calls before Send, and they apply to every later Send on the instance.
 */
using System;
using System.Net;
using BestHTTP;
using RSG;
using Ixnovio.Api.Exceptions;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Org.BouncyCastle.Crypto.Tls;
using UnityEngine;

namespace Ixnovio.Api.BestHTTP
{
    public class BestHTTPApiRequest
    {
        /// <summary>
        /// Supplies the base API route for Send and the handler that RealSend passes successful
        /// responses to.
        /// </summary>
        private readonly IRequestInfoService _requestInfoService;

        /// <summary>
        /// Relative path, resolved against the base route in Send.
        /// </summary>
        private readonly string _route;
        private readonly string _playerJwt;
        /// <summary>
        /// Set when the JWT constructor receives a null or empty token. RealSend then fires the
        /// logout signal and rejects without sending anything.
        /// </summary>
        private readonly bool _logoutFail;
        private readonly HTTPMethods _httpMethod;

        /// <summary>
        /// Retry state written by Retry, WaitAndRetry and StopRetry and read by TryRetryRequest.
        /// _curRetryCount counts the retries already used for the current send.
        /// </summary>
        private bool _hasRetry;
        private int _curRetryCount;
        private int _maxRetryCount;
        private Action<Exception, int> _onRetry;
        /// <summary>
        /// Maps the 1-based retry number to a wait in seconds. Null means resend at once.
        /// </summary>
        private Func<int, float> _retrySleepDuration;

        public BestHTTPApiRequest(HTTPMethods httpMethod, string route, IRequestInfoService requestInfoService)
        {
            _route = route;
            _httpMethod = httpMethod;
            _requestInfoService = requestInfoService;
        }

        /// <summary>
        /// Only a non-empty token is stored; RealSend sends it as a Bearer Authorization header. An
        /// empty token marks every send to fail as logged out.
        /// </summary>
        public BestHTTPApiRequest(HTTPMethods httpMethod, string route, string playerJwt, IRequestInfoService requestInfoService)
            : this(httpMethod, route, requestInfoService)
        {
            if (!string.IsNullOrEmpty(playerJwt))
            {
                _playerJwt = playerJwt;
            }
            else
            {
                _logoutFail = true;
            }
        }

        /// <summary>
        /// Resolves with the deserialized response, or rejects with ClientRequiresUpdateException,
        /// ApiResponseException, HTTPErrorException or a plain Exception from RealSend.
        /// </summary>
        public IPromise<Response> Send<Response, Request>(Request requestDto) where Response : IProtoResponseBase
        {
            var promise = new Promise<Response>();
            // A failed route lookup is replaced by a route flagged UpgradeRequired. The caller
            // then sees ClientRequiresUpdateException instead of the lookup error.
            _requestInfoService.GetBaseApiUri()
                .Catch(ex => new ApiRoute {
                    Route = "https://api-dev.example",
                    UpgradeRequired = true
                })
                .Done(apiRoute =>
                {
                    if (apiRoute.UpgradeRequired)
                    {
                        promise.Reject(new ClientRequiresUpdateException());
                    }
                    else
                    {
                        // Standard relative URI resolution: with base path /api/ the route users
                        // gives /api/users, but with base path /api it gives /users.
                        var uri = new Uri(new Uri(apiRoute.Route), _route);
                        RealSend<Response, Request>(uri, requestDto)
                            .Done(response => {
                                promise.Resolve(response);
                            }, ex =>
                            {
                                promise.Reject(ex);
                            });
                    }
                }, ex => {
                    promise.Reject(ex);
                });

            return promise;
        }

        /// <summary>
        /// Sends with no body; the null dto makes RealSend set Content-Length to 0.
        /// </summary>
        public IPromise<Response> Send<Response>() where Response : IProtoResponseBase
        {
            return Send<Response, object>(null);
        }
        

        /// <summary>
        /// Retry overloads without an amount allow one retry. All of them lead to Retry(int,
        /// Action&lt;Exception, int&gt;), and single-argument callbacks are wrapped so they ignore
        /// the count.
        /// </summary>
        public BestHTTPApiRequest Retry()
        {
            return Retry(1);
        }
        
        public BestHTTPApiRequest Retry(Action<Exception> onRetry)
        {
            return Retry(1, onRetry);
        }
        
        public BestHTTPApiRequest Retry(Action<Exception, int> onRetry)
        {
            return Retry(1, onRetry);
        }
        
        public BestHTTPApiRequest Retry(int retryAmount)
        {
            return Retry(retryAmount, (ex, retryCount) => { });
        }
        
        public BestHTTPApiRequest Retry(int retryAmount, Action<Exception> onRetry)
        {
            return Retry(retryAmount, (ex, retryCount) => { onRetry?.Invoke(ex); });
        }
        
        /// <summary>
        /// Resets the counter and clears any sleep function, so calling Retry after WaitAndRetry
        /// drops the wait. Returns this for chaining.
        /// </summary>
        public BestHTTPApiRequest Retry(int retryAmount, Action<Exception, int> onRetry)
        {
            _curRetryCount = 0;
            _maxRetryCount = retryAmount;
            _hasRetry = true;
            _onRetry = onRetry;
            _retrySleepDuration = null;
            return this;
        }
        
        /// <summary>
        /// Works like Retry, but each resend waits retrySleepDuration(n) seconds, where n is the
        /// 1-based retry number. Overloads without an amount allow one retry.
        /// </summary>
        public BestHTTPApiRequest WaitAndRetry(Func<int, float> retrySleepDuration)
        {
            return WaitAndRetry(1, retrySleepDuration);
        }
        
        public BestHTTPApiRequest WaitAndRetry(Func<int, float> retrySleepDuration, Action<Exception> onRetry)
        {
            return WaitAndRetry(1, retrySleepDuration, onRetry);
        }
        
        public BestHTTPApiRequest WaitAndRetry(Func<int, float> retrySleepDuration, Action<Exception, int> onRetry)
        {
            return WaitAndRetry(1, retrySleepDuration, onRetry);
        }
        
        public BestHTTPApiRequest WaitAndRetry(int retryAmount, Func<int, float> retrySleepDuration)
        {
            return WaitAndRetry(retryAmount, retrySleepDuration, (ex, retryCount) => { });
        }
        
        public BestHTTPApiRequest WaitAndRetry(int retryAmount, Func<int, float> retrySleepDuration, Action<Exception> onRetry)
        {
            return WaitAndRetry(retryAmount, retrySleepDuration, (ex, retryCount) => { onRetry?.Invoke(ex); });
        }
        
        public BestHTTPApiRequest WaitAndRetry(int retryAmount, Func<int, float> retrySleepDuration, Action<Exception, int> onRetry)
        {
            _curRetryCount = 0;
            _maxRetryCount = retryAmount;
            _onRetry = onRetry;
            _retrySleepDuration = retrySleepDuration;
            _hasRetry = true;
            return this;
        }
        
        /// <summary>
        /// Turns retries off and clears every retry setting, so later failures go straight to the
        /// error handling in RealSend.
        /// </summary>
        public BestHTTPApiRequest StopRetry()
        {
            _hasRetry = false;
            _retrySleepDuration = null;
            _onRetry = null;
            _maxRetryCount = 0;
            _curRetryCount = 0;
            return this;
        }

        /// <summary>
        /// The returned promise settles inside the HTTPRequest callback, possibly only after
        /// several resends.
        /// </summary>
        protected IPromise<Response> RealSend<Response, Request>(Uri uri, Request requestDto) where Response : IProtoResponseBase
        {
            // Restarting the count here gives each send the full retry allowance, even when the
            // instance is reused.
            _curRetryCount = 0;
            var postRequestSendPromise = new Promise<Response>();

            // No request is built here: the logout signal fires and the promise is rejected at
            // once.
            if (_logoutFail)
            {
                LogoutProvider.LogoutSignal.Fire();
                postRequestSendPromise.Reject(new Exception("No valid login!"));
                return postRequestSendPromise;
            }

            // The same callback runs for the first attempt and for every resend, because
            // TryRetryRequest resends this HTTPRequest object itself.
            var httpRequest = new HTTPRequest(uri, _httpMethod, (request, response) =>
            {
                try 
                {   
                    // True means a resend was scheduled. Returning here leaves the promise pending
                    // for the next callback.
                    if (TryRetryRequest(request, response))
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    postRequestSendPromise.Reject(new Exception($"Retry went wrong: {ex.Message}"));    
                }

                // A missing response, or a state other than Finished (such as a timeout, abort or
                // connection error), goes to the final else branch.
                if (response != null && request.State == HTTPRequestStates.Finished)
                {
                    Response responseDto = default(Response);
                    try
                    {
                        // Only a 200 body is deserialized. Any other status leaves responseDto at
                        // its default, which leads to the error branch.
                        if (response.StatusCode == 200)
                        {
                            responseDto = ProtobufSerializer.Deserialize<Response>(response.Data);
                        }
                    }
                    catch (Exception ex)
                    {
                        postRequestSendPromise.Reject(new Exception($"Received incorrect response: {ex.Message}"));
                    }
                    
                    // A response passes only when it was deserialized and its Success flag is set.
                    // It then goes to the handler method for each marker interface it implements,
                    // then to UseDefaultResponse, and the promise resolves.
                    if (responseDto != null && responseDto.Success)
                    {
                        // Current flow doesn't allow extending IProtoResponseBase (many non-response classes inherit from it), 
                        //     so interfaces fit here nicely enough, even if not the prettiest 
                        var responseWithResources = responseDto as IResourceResponse;
                        if (responseDto is IResourceResponse && responseWithResources!=null)
                        {
                            var responseHandler = _requestInfoService.GetResponseHandler();
                            if (responseHandler != null)
                            {
                                responseHandler?.UseResourceResponse(responseWithResources);
                            }
                        }
                        
                        var responseWithAchievements = responseDto as IAchievementResponse;
                        if (responseDto is IAchievementResponse && responseWithAchievements!=null)
                        {
                            var responseHandler = _requestInfoService.GetResponseHandler();
                            if (responseHandler != null)
                            {
                                responseHandler?.UseAchievementResponse(responseWithAchievements);
                            }
                        }
                        
                        var responseWithAlertIcons = responseDto as IAlertIconResponse;
                        if (responseDto is IAlertIconResponse && responseWithAlertIcons!=null)
                        {
                            var responseHandler = _requestInfoService.GetResponseHandler();
                            if (responseHandler != null)
                            {
                                responseHandler?.UseAlertIconResponse(responseWithAlertIcons);
                            }
                        } 
                          
                        if (responseDto != null)
                        {
                            var responseHandler = _requestInfoService.GetResponseHandler();
                            if (responseHandler != null)
                            {
                                responseHandler?.UseDefaultResponse(responseDto);
                            }
                        }
                        
                        postRequestSendPromise.Resolve(responseDto);
                    }
                    else
                    {
                        if (responseDto != null)
                        {
                            // An ErrorType value not defined in ErrorTypeEnum falls back to Fatal.
                            // For example, a value of 99 with no matching member yields
                            // ApiResponseException(Fatal).
                            var errorType = ErrorTypeEnum.Fatal;
                            if (Enum.IsDefined(typeof(ErrorTypeEnum), (ErrorTypeEnum) responseDto.ErrorType))
                            {
                                errorType = (ErrorTypeEnum) responseDto.ErrorType;
                            }
                            var exc = new ApiResponseException(errorType);
                            postRequestSendPromise.Reject(exc);
                        }

                        if (response != null)
                        {
                            // These three statuses fire the logout signal here, and
                            // TryRetryRequest never retries them.
                            if (response.StatusCode == 404 || response.StatusCode == 403 || response.StatusCode == 401)
                            {
                                LogoutProvider.LogoutSignal.Fire();
                            }
                        }
                        
                        // Reached when no ApiResponseException was set, for example a 500 after
                        // retries ran out. HTTPErrorException then carries the status and the
                        // message HTTPRequestErrorHandler builds from the state and status.
                        if (postRequestSendPromise.CurState == PromiseState.Pending)
                        {
                            // If reject is not filled already (error in non successful response)
                            var requestHandler = new HTTPRequestErrorHandler(request.State, 200);
                            
                            if (response != null)
                            {
                                requestHandler = new HTTPRequestErrorHandler(request.State, response?.StatusCode);    
                            }
                            
                            postRequestSendPromise.Reject(new HTTPErrorException(response != null ? response.StatusCode : 0, requestHandler.Message));
                        }
                    }
                }
                else
                {
                    // With no response, the exception's status is 0.
                    var requestHandler = new HTTPRequestErrorHandler(request.State, response?.StatusCode);
                    postRequestSendPromise.Reject(new HTTPErrorException(response != null ? response.StatusCode : 0, requestHandler.Message));
                }
            });

            // Setup progress tracking    
            var lastProgress = 0f;
            // Reports progress only when the fraction grows. For example, 512 of 1024 bytes
            // reports 0.5, and a later callback at or below 0.5 is ignored.
            httpRequest.OnProgress = (request, downloaded, length) =>
            {
                var percent = (float)downloaded / length;

                if (lastProgress < percent)
                {
                    postRequestSendPromise.ReportProgress(percent);
                    lastProgress = percent;
                }
            };

            // Set request data
            if (requestDto!=null)
            {
                // A non-null dto is protobuf-serialized into the body, and its byte count becomes
                // Content-Length.
                var data = ProtobufSerializer.Serialize<Request>(requestDto);
                httpRequest.RawData = data;
                httpRequest.AddHeader("Content-Length", data.Length.ToString());
            }
            else
            {
                httpRequest.AddHeader("Content-Length", "0");
            }

            // Set headers
            httpRequest.AddHeader("Content-Type", "application/x-protobuf");
            httpRequest.AddHeader("Accept", "application/x-protobuf");
            var platform = Application.platform;
            var releaseVersion = Application.version;
            // The User-Agent combines the Unity runtime platform and the application version.
            httpRequest.AddHeader("User-Agent", $"AtlasEmpires-{platform}/{releaseVersion}");
            // A timeout ends the request in a state other than Finished, which TryRetryRequest may
            // retry and which otherwise ends in the final error branch.
            httpRequest.Timeout = TimeSpan.FromSeconds(Constants.TimeoutSeconds);
            if (!string.IsNullOrEmpty(_playerJwt))
            {
                httpRequest.AddHeader("Authorization", $"Bearer {_playerJwt}");
            }
            // Installs the custom certificate verifier on every request, including resends of the
            // same object.
            httpRequest.CustomCertificateVerifyer = new SSLPinningCertificateVerifyer();
            httpRequest.Send();
            
            return postRequestSendPromise;
        }
        
        /// <summary>
        /// Returns true only when a resend was scheduled. For example, with WaitAndRetry(2, n =&gt;
        /// n * 2f), the first failure waits 2 s and the second waits 4 s. A third failure finds the
        /// count at 2, which is not below 2, so it returns false.
        /// </summary>
        protected bool TryRetryRequest(HTTPRequest requestToRetry, HTTPResponse oldResponse)
        {
            // If status code is non-retryable, no action needed
            if (oldResponse != null && oldResponse.IsSuccess && oldResponse.StatusCode < 500 && requestToRetry.State == HTTPRequestStates.Finished)
            {
                // A finished, successful response below 500 is final.
                return false;
            }   

            // Check if there're retries left
            if (_hasRetry && _curRetryCount < _maxRetryCount)
            {
                // Statuses 401, 404 and 403 are never retried, even with retries left. Other
                // failing 4xx and 5xx responses and missing responses are retried.
                if (oldResponse?.StatusCode == (int)HttpStatusCode.Unauthorized||
                    oldResponse?.StatusCode == (int)HttpStatusCode.NotFound||
                    oldResponse?.StatusCode == (int)HttpStatusCode.Forbidden) 
                {
                    return false;
                }
                
                // Incremented before the wait, so the sleep function and onRetry both get the
                // 1-based number of this retry.
                _curRetryCount++;
                
                // Spawn a new promise to wait for sleep duration
                if (_retrySleepDuration != null)
                {
                    // The timer is stopped once the wait ends, and then the resend runs.
                    var retryPromiseTimer = new PromiseTimer().Run();
                    retryPromiseTimer.WaitFor(_retrySleepDuration(_curRetryCount))
                        .Then(() =>
                        {
                            retryPromiseTimer.Stop();
                        })
                        .Done(Retry);
                }
                else // If no sleep time is set, we can just retry straight away
                {
                    Retry();
                }
                return true;

                // Notifies _onRetry with an exception whose message is the old status code, or
                // "Null response!" when no response came. Callback failures are logged and do not
                // stop the resend.
                void Retry()
                {
                    if (oldResponse != null)
                    {
                        try 
                        {
                            _onRetry?.Invoke(new Exception(oldResponse.StatusCode.ToString()), _curRetryCount);
                        }
                        catch (Exception ex)
                        {
                            Log.Exception($"_onRetry callback failed when retrying request: {requestToRetry?.Uri?.ToString()} \n Reason: {ex.Message}", "OnRetry Failure");
                        }
                    }
                    else
                    {
                        try 
                        {
                            _onRetry?.Invoke(new Exception("Null response!"), _curRetryCount);
                        }
                        catch (Exception ex)
                        {
                            Log.Exception($"_onRetry callback failed when retrying request: {requestToRetry?.Uri?.ToString()} \n Reason: {ex.Message}", "OnRetry Failure");
                        }
                    }
                    
                    requestToRetry.Send();
                }
            }

            // Retries are disabled or used up, so the caller treats this outcome as final.
            return false;
        }
    }
}
