using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rennelor.Tools;
using Rennelor.Library;

namespace Rennelor.Tools
{
    /// <summary>
    /// Object that wraps Unity WWW object in order to add capabilities 
    /// aside from those of which are implemented in the Unity WWW code.
    /// 
    /// List of additional capabilities:
    /// 
    /// 1. Support for Time Out. The Unity WWW class does not support a time out.
    /// However, there is an instance when one is desirable. For instance, the
    /// OpenURL function merely kicks off an application switch, and redirects to 
    /// a web page. Since the context of the loading no longer exists within the 
    /// application, a time out is essential in order to ensure proper cleanup of 
    /// the object - and to prevent memory errors / leaks.
    /// 
    /// 2. Exposed Status enum. Just as the name of the enum implies, the exposed 
    /// status in which the object is in. As shown with the TimedOut state, there
    /// are cases where understanding the state of the object is important.
    /// 
    /// 3. Exposed Post Load Callback. Exposes the Post Load callback used by 
    /// systems calling into the WWW object. It's a good idea to be asynchronous.
    /// </summary>
    [Rennelor.Library.LibraryInfo("CustomWWW", 1.1f, "BountyStars", "OBSOLETE, use Net tools instead where possible")]
    public sealed class CustomWWW : System.IDisposable
    {
        /// <summary>
        /// Post Load Callback. Allows systems using CustomWWW the chance to operate
        /// and process the results of the loaded data in an asynchronous manner. 
        /// 
        /// GOTCHA: If you do not read the WWW data in your implementation, rest 
        /// assured that the memory will remain allocated until the next WWW object 
        /// is instantiated, or the WWW object is released by Unity's garbage 
        /// collection.
        /// </summary>
        /// <param name="www">CustomWWW object that the callback is called 
        /// from. Most important object to look for inside are the WWW object and
        /// the enumerated status field.</param>
        public delegate void PostLoadCallback( CustomWWW www );
        
        /// <summary>
        /// Exposed Status enumeration. Could be expanded to include more specific
        /// fail cases, but currently the implementations of which use the CustomWWW
        /// object do not make use of this information.
        /// </summary>
        public enum Status
        {
            WaitingToLoad,
            Loading,
            TimedOut,
            Error,
            Completed,
            Cancelled
        };
        
        /// <summary>
        /// Maximum time out in seconds before loading times out. GOTCHA: The 
        /// reason WWW instances can time out is because they rely on the progress 
        /// property. If the progress property does not update before the maximum 
        /// time out has expired, the CustomWWW object will consider the instance
        /// timed out. Time outs are measured via Unity Time.
        /// </summary>
        private const float MAX_TIME_OUT = 60f;

        private MonoBehaviour _root;
        private WWW _www;
        private Status _status;
        private string _url;
        private byte[] _postData;
        private WWWForm _form;
        private Dictionary<string, string> _headers;
        private event PostLoadCallback _postLoadCallbackEvent;


        /// <summary>
        /// GET / POST CustomWWW constructor taking just a URL. Both POST and GET
        /// can be accomplished by the WWW object, so its important to understand
        /// what you are doing.
        /// 
        /// Note: Simply allocating the CustomWWW instance will not start the load.
        /// You must call TryLoad() to start loading the web request.
        /// </summary>
        /// <param name="callback">Post Load Callback. Allows object implementing 
        /// CustomWWW to work in an asynchronous manner with the data that is 
        /// returned from the WWW request.</param>
        /// <param name="url">URL that points to the request.</param>
        /// <param name="root">Root MonoBehaviour that CustomWWW object uses to
        /// decide where to allocate its load coroutines.</param>
        public CustomWWW( PostLoadCallback callback, string url, MonoBehaviour root )
        {
            _postLoadCallbackEvent += callback;
            _url = url;
            _root = root;
        }

        /// <summary>
        /// POST CustomWWW constructor with additional post data. GET requests 
        /// should not use this function. If you do, you must take care to format
        /// the URL according to conventions that the target understands. This
        /// convention is referred to as a query string / open query.
        /// </summary>
        /// <param name="callback">Post Load Callback. Allows object implementing 
        /// CustomWWW to work in an asynchronous manner with the data that is 
        /// returned from the WWW request.</param>
        /// <param name="url">URL that points to the request.</param>
        /// <param name="root">Root MonoBehaviour that CustomWWW object uses to
        /// decide where to allocate its load coroutines.</param>
        /// <param name="postData">Post Data in byte array format.</param>
        public CustomWWW( PostLoadCallback callback, string url, MonoBehaviour root, byte[] postData)
        {
            _postLoadCallbackEvent += callback;
            _url = url;
            _root = root;
            _postData = postData;
        }

        /// <summary>
        /// POST CustomWWW constructor with WWWForm object instead of a byte array.
        /// GET requests should not use this function. If you do, you must take 
        /// care to format the URL according to conventions that the target 
        /// understands.This convention is referred to as a query string / open 
        /// query.
        /// </summary>
        /// <param name="callback">Post Load Callback. Allows object implementing 
        /// CustomWWW to work in an asynchronous manner with the data that is 
        /// returned from the WWW request.</param>
        /// <param name="url">URL that points to the request.</param>
        /// <param name="root">Root MonoBehaviour that CustomWWW object uses to
        /// decide where to allocate its load coroutines.</param>
        /// <param name="form">WWWForm object, which is nice since it abstracts
        /// away the logic of calculating the actual query string as bytes.</param>
        public CustomWWW( PostLoadCallback callback, string url, MonoBehaviour root, WWWForm form )
        {
            _postLoadCallbackEvent += callback;
            _url = url;
            _root = root;
            _form = form;
        }

        /// <summary>
        /// POST CustomWWW constructor with post data and headers. GET requests 
        /// should not use this function. If you do, you must take care to format
        /// the URL according to conventions that the target understands. This
        /// convention is referred to as a query string / open query.
        /// </summary>
        /// <param name="callback">Post Load Callback. Allows object implementing 
        /// CustomWWW to work in an asynchronous manner with the data that is 
        /// returned from the WWW request.</param>
        /// <param name="url">URL that points to the request.</param>
        /// <param name="root">Root MonoBehaviour that CustomWWW object uses to
        /// decide where to allocate its load coroutines.</param>
        /// <param name="postData">Post Data in byte array format.</param>
        /// <param name="headers">A dictionary of strings containing header data.</param>
        public CustomWWW( PostLoadCallback callback, string url, MonoBehaviour root, byte[] postData, Dictionary<string, string> headers)
        {
            _postLoadCallbackEvent += callback;
            _url = url;
            _root = root;
            _postData = postData;
            _headers = headers;
        }

        /// <summary>
        /// Exposed Unity WWW object. GOTCHA: For Dispose to work correctly, this 
        /// field must remain exposed for cleaning up WWW instance. In addition,
        /// all external code calling into CustomWWW object NEED to call Dispose
        /// if they use the Unity WWW object. This is because to clear memory the
        /// WWW object MUST explicitly be disposed via the function call of the 
        /// same name.
        /// </summary>
        public WWW WWW
        {
            get
            {
                return _www;
            }
        }

        /// <summary>
        /// Gets the status - needed if the object is being instantiated by a third
        /// party that is not meant to load it.
        /// </summary>
        /// <returns>The status.</returns>
        public Status GetStatus()
        {
            return _status;
        }

        /// <summary>
        /// Gets whether or not the status is an error.
        /// </summary>
        public bool Failed
        {
            get
            {
                return _status == Status.TimedOut || _status == Status.Error;
            }
        }

        /// <summary>
        /// Allows you to add additional callbacks after instantiation.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void AddPostLoadCallback( PostLoadCallback callback )
        {
            _postLoadCallbackEvent += callback;
        }

        /// <summary>
        /// Starts loading on the root MonoBehaviour and returns the load coroutine.
        /// </summary>
        public Coroutine TryLoad()
        {
            _status = Status.Loading;
            return _root.StartCoroutine( TryLoadCoroutine() );
        }
        
        /// <summary>
        /// If the CustomWWW load can be cancelled, the call to this function will
        /// let the CustomWWW object clean up correctly and stop the loading. If
        /// it fails to cancel, there's not much that can be done here.
        /// </summary>
        public void Cancel()
        {
            // Cancel acts on anything not yet completed. It marks the object Cancelled, which ends
            // the load coroutine, and releases the WWW together with the request data.
            if ( _status != Status.Completed )
            {
                _status = Status.Cancelled;
                Dispose();
            }
        }
        
		private IEnumerator TryLoadCoroutine()
		{
			// TryLoad sets Loading before this runs, so this early exit only applies when the
			// status was changed to Cancelled in between.
			if (_status == Status.Cancelled)
			{
				yield break;
			}
			
			// CreateWWW returns null if a WWW already exists, so a second TryLoad goes on waiting
			// for the WWW already created.
			_www = CreateWWW() ?? _www;
            float lastProgressUpdate = Time.time;
            float progress = 0.0f;

			while(_status != Status.Cancelled && !_www.isDone)
			{
                // The timer restarts only when progress increases. A request stuck at the same
                // progress times out after MAX_TIME_OUT seconds of Time.time.
                if ( _www.progress > progress )
                {
                    lastProgressUpdate = Time.time;
                    progress = _www.progress;
                }
                else if ( Time.time - lastProgressUpdate > MAX_TIME_OUT )
				{
					Debug.LogWarning( "File Timed out! - " + _url );
                    _status = Status.TimedOut;

					if ( _postLoadCallbackEvent != null )
					{
						_postLoadCallbackEvent( this );
					}
					// On timeout the WWW is left undisposed, and the callback is expected to call
					// Dispose.
					yield break;
				}
				yield return null;
			}

			if(_status != Status.Cancelled)
			{
				if(_www.error == null)
				{
					_status = Status.Completed;
				}
				else
				{
					Debug.LogError( "Failed to load file: " + _url +", error: " + _www.error );
					_status = Status.Error;
				}
				if( _postLoadCallbackEvent != null )
				{
					_postLoadCallbackEvent( this );
				}
			}
		}
        
		private WWW CreateWWW()
		{
            if ( _www != null )
            {
                Debug.LogError( "WWW instance already created!" );
                return null;
            }
            else if ( _form != null )
            {
                return new WWW( _url, _form );
            }
            else
            {
                return new WWW( _url, _postData, _headers );
            }
		}

        /// <summary>
        /// GOTCHA: Calling this function will dispose of the Unity WWW object.
        /// This includes the Unity Asset Bundle that may also be a part of the 
        /// Unity WWW object. DO NOT call this function over and over.
        /// </summary>
        public void Dispose()
        {
            if ( _www != null )
            {
                // An asset bundle is unloaded only after a completed load. Unload(true) also
                // destroys any objects that were loaded from it.
                if ( _status == Status.Completed )
                {
                    if ( _www.assetBundle != null )
                    {
                        _www.assetBundle.Unload( true );
                    }
                }
                _www.Dispose();
                _www = null;
            }

            _url = null;
            _postData = null;
            _form = null;
            _headers = null;
        }
    }
}
