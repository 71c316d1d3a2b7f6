/*
 * Manages a modal UI layer: a loading spinner with an optional connection message, one shared
 * grey-out backdrop, and three kinds of prompt (regular, gift and rate) that scale in and out over
 * 0.15 seconds. Only one regular prompt is shown at a time; any requested while one is visible are
 * instantiated inactive and held in a FIFO queue, which is drained as prompts finish hiding. Gift
 * and rate prompts are handed in already built, track their own visibility flags and share the
 * single grey-out, so they remove it only when no regular prompt is visible. Small state machines
 * persisted in PlayerPrefs also track one-time event notifications and when the user may be asked
 * to rate the app.
 */
using UnityEngine;
using System.Collections;
using Rennelor;
using System.Collections.Generic;
using System;

namespace Popups
{
    public class PopupController : MonoBehaviour
    {
        /// <summary>
        /// Stored as an int under "UserRatedState"; NONE is 0, which is also what
        /// PlayerPrefs.GetInt returns when the key has never been written.
        /// </summary>
        public enum RateState
        {
            NEVER_RATE	=	-1,
            NONE		=	0,
            LATER		=	1,
            RATED		=	2,
        }
        /// <summary>
        /// Prompt prefabs loaded from Resources, cached by prefab name so each is loaded at most
        /// once.
        /// </summary>
        private Dictionary<string, GameObject> _promptPrefabs;
        private GameObject _greyOutPrefab;

        private Prompt _currentPrompt;
        private GameObject _greyOut;
        /// <summary>
        /// Gate for the regular prompt queue: while true, new prompts are queued instead of shown.
        /// </summary>
        private bool _isPromptVisible;

        /// <summary>
        /// Regular prompts that are already instantiated and inactive, waiting for the visible one
        /// to hide.
        /// </summary>
        private Queue<Prompt> _queuedPrompts;

        private Spinner _spinner;
        private GameObject _connectionMessage;

        /// <summary>
        /// One-shot flag: when set, the next HideGreyOut call only clears it and leaves the
        /// grey-out in place.
        /// </summary>
        private bool _skipHideGreyOut = false;

        /// <summary>
        /// Kept so HidePrompt can stop a show animation still running, which would otherwise keep
        /// writing the scale.
        /// </summary>
        private Coroutine _showPromptCoroutine;

        private PromptGift _currentPromptGift;
        private bool _isPromptGiftVisible;

        private PromptRate _currentPromptRate;
        private bool _isPromptRateVisible;

        private void Awake()
        {
            _promptPrefabs	=	new Dictionary<string, GameObject>();
            _queuedPrompts	=	new Queue<Prompt>();

            // Spinner and connection message are children of this object at fixed local offsets:
            // spinner at z -14, message at z -9.1 and y -4, with the message hidden until
            // ShowSpinner asks for it.
            var spinner =	Instantiate(Resources.Load("Spinner/Spinner")) as GameObject;
            spinner.transform.parent		=	transform;
            spinner.transform.localPosition	=	14f * Vector3.back;

            _spinner	=	spinner.GetComponent<Spinner>();

            _connectionMessage	=	Instantiate(Resources.Load("ConnectionMessageText")) as GameObject;
            _connectionMessage.transform.parent		=	transform;
            _connectionMessage.transform.localPosition	=	(9.1f * Vector3.back) - new Vector3(0, 4f, 0);
            _connectionMessage.SetActive(false);
        }

        public void ShowSpinner(bool showConnectionMessage)
        {
            _spinner.Show(true, 0.1f);
            // The text is refreshed only when the message is to be shown; otherwise it is just
            // deactivated below.
            if (showConnectionMessage)
            {
                _connectionMessage.GetComponent<TMPro.TextMeshPro>().text = LocalisedStrings.FindStringForKey("timeout_error_message");
            }
            _connectionMessage.SetActive(showConnectionMessage);
        }

        public void HideSpinner()
        {
            _spinner.Hide();
            _connectionMessage.SetActive(false);
        }

        public void ShowGreyOut()
        {
            // Only one grey-out exists at a time, so repeated calls from several prompts do
            // nothing.
            if (_greyOut != null)
            {
                return;
            }

            // The prefab is loaded on first use and cached in _greyOutPrefab by the assignment
            // inside the ?? expression.
            _greyOut = Instantiate(_greyOutPrefab ??
										(_greyOutPrefab = Resources.Load("Popups/GreyOut")
											as GameObject)
							);

            // Keeps the grey-out across scene loads, so it is removed only by the hide paths in
            // this class.
            DontDestroyOnLoad(_greyOut);
        }

        public void SkipHideGreyOut()
        {
            _skipHideGreyOut = true;
        }

        public void HideGreyOut()
        {
            // Consuming the flag here means exactly one HideGreyOut call is skipped per
            // SkipHideGreyOut call.
            if(_skipHideGreyOut)
            {
                _skipHideGreyOut = false;
                return;
            }

            if (_greyOut != null)
            {
                Destroy(_greyOut);
                _greyOut = null;
            }
        }

        public void ShowPrompt(string message, string confirmLabel = "", Action onConfirm = null, string cancelLabel = "", Action onCancel = null, bool modal = true, CMS.ObsatiaAssetDefinition iconData = null, string spriteName = null)
        {
            // The prefab depends only on whether a cancel label is given: empty or null gives
            // "Popups/Prompt", anything else "Popups/PromptCancel".
            var promptKey = (string.IsNullOrEmpty(cancelLabel)) ? "Prompt" : "PromptCancel";

            if (!_promptPrefabs.ContainsKey(promptKey))
            {
                _promptPrefabs[promptKey] = Resources.Load("Popups/" + promptKey) as GameObject;
            }

            var instance = Instantiate(_promptPrefabs[promptKey]);

            var prompt = instance.GetComponent<Prompt>();
            prompt.Init(message, confirmLabel, onConfirm, cancelLabel, onCancel, iconData, spriteName);

            // The new prompt starts inactive and without input; ShowCreatedPrompt activates it and
            // re-enables input only after the scale-in finishes.
            prompt.SetEnabled(false);
            instance.SetActive(false);

            if (!_isPromptVisible)
            {
                ShowCreatedPrompt(prompt, modal);
            }
            else
            {
                // Queued prompts are later dequeued with the default modal value of true, so the
                // modal argument given here is not kept for them.
                _queuedPrompts.Enqueue(prompt);
            }
        }

        public void ShowPrompt(string title, string bodyText, string price, string confirmLabel, Action onConfirm,
                               string cancelLabel, Action onCancel, bool modal = true, CMS.ObsatiaAssetDefinition iconData = null, string spriteName = null)
        {
            var promptKey = "PromptPayment";
            
            if (!_promptPrefabs.ContainsKey(promptKey))
            {
                _promptPrefabs[promptKey] = Resources.Load("Popups/" + promptKey) as GameObject;
            }
            
            var instance = Instantiate(_promptPrefabs[promptKey]);
            
            var prompt = instance.GetComponent<PromptPayment>();
            prompt.Init(title, bodyText, price, confirmLabel, onConfirm, cancelLabel, onCancel, iconData, spriteName);

            // Unlike the other overload, this one delegates the show-or-queue choice to
            // QueueCreatedPrompt.
            instance.SetActive(false);
            
            QueueCreatedPrompt(prompt, modal);
        }

        public void ShowPrompt(PromptData data)
        {
            // No icon or sprite is passed, so those parameters keep their null defaults.
            ShowPrompt(data.Text, data.ConfirmLabel, data.OnConfirm, data.CancelLabel, data.OnCancel, data.Modal);
        }

        /// <summary>
        /// Public entry for prompts built elsewhere; a queued prompt is deactivated so it stays
        /// hidden until its turn.
        /// </summary>
        public void QueueCreatedPrompt(Prompt prompt, bool modal = true)
        {
            if (!_isPromptVisible)
            {
                ShowCreatedPrompt(prompt, modal);
            }
            else
            {
                prompt.gameObject.SetActive(false);

                _queuedPrompts.Enqueue(prompt);
            }
        }

        public void ShowErrorPrompt(string message, string id, string statusCode, string errorCode, string confirmLabel = "", Action onConfirm = null, string cancelLabel = "", Action onCancel = null, bool modal = true)
        {
            // The error is reported to analytics before the prompt is shown or queued.
            AnalyticsController.Error(id, statusCode, errorCode);

            ShowPrompt(message, confirmLabel, onConfirm, cancelLabel, onCancel, modal);
        }

        /// <summary>
        /// Sets the visibility gate before anything else so prompts requested during the show
        /// animation are queued.
        /// </summary>
        private void ShowCreatedPrompt(Prompt prompt, bool modal = true)
        {
            _isPromptVisible = true;

            _currentPrompt = prompt;
            _currentPrompt.SetEnabled(false);
            _currentPrompt.gameObject.SetActive(true);

            if (modal)
            {
                ShowGreyOut();
            }

            _showPromptCoroutine = StartCoroutine(ShowPrompt_Coroutine(0.15f));
        }

        public void PrepareNotificationForEvent(string eventName)
        {
            // Persisted per event name: an absent key becomes 1 here; an existing key of any value
            // is left alone, so preparing twice has no effect.
            if (PlayerPrefs.HasKey("notification_" + eventName))
            {
                return;
            }
            PlayerPrefs.SetInt("notification_" + eventName, 1);
        }

        public void ShowNotificationForEvent(string eventName)
        {
            // Moves the event's key from 1 to 2 only; an absent key or any other value is left
            // unchanged, so this takes effect once per prepared event.
            if (!PlayerPrefs.HasKey("notification_" + eventName))
            {
                return;
            }
            
            if( PlayerPrefs.GetInt ("notification_" + eventName) != 1 )
            {
                return;
            }

            PlayerPrefs.SetInt("notification_" + eventName, 2);
        }
        
        private IEnumerator ShowPrompt_Coroutine(float time)
        {
            float t = 0f;
            // Scales from zero to one with smooth easing; Mathf.SmoothStep clamps t/time to 1, so
            // the last frame lands exactly on full size. Example: at t = 0.075 of 0.15,
            // SmoothStep(0,1,0.5) gives a scale of 0.5.
            while (t < time)
            {
                t += Time.deltaTime;

                _currentPrompt.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.SmoothStep(0f, 1f, t / time));

                yield return new WaitForEndOfFrame();
            }

            // Input is enabled only once fully scaled, so the prompt cannot be clicked
            // mid-animation.
            _currentPrompt.SetEnabled(true);
        }

        public void HidePrompt()
        {
            if (!_isPromptVisible)
            {
                return;
            }

            // Input is cut first so the prompt cannot fire callbacks while shrinking.
            _currentPrompt.SetEnabled(false);
            StopCoroutine(_showPromptCoroutine);

            StartCoroutine(HidePrompt_Coroutine(0.15f));
        }
        
        private IEnumerator HidePrompt_Coroutine(float time)
        {
            float t = 0f;
            while (t < time)
            {
                t += Time.deltaTime;

                _currentPrompt.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, Mathf.SmoothStep(0f, 1f, t / time));

                yield return new WaitForEndOfFrame();
            }

            // The grey-out is destroyed directly here, regardless of _skipHideGreyOut or an open
            // gift or rate prompt.
            Destroy(_currentPrompt.gameObject);

            if (_greyOut != null)
            {
                Destroy(_greyOut);
                _greyOut = null;
            }

            _isPromptVisible = false;

            if (_queuedPrompts.Count > 0)
            {
                // The next queued prompt is shown only after the flag is cleared, and always with
                // modal true, so it brings the grey-out back.
                ShowCreatedPrompt(_queuedPrompts.Dequeue());
            }
        }

        public bool IsPromptVisible()
        {
            return _isPromptVisible;
        }
		
		
        /// <summary>
        /// Unlike regular prompts there is no queue check: the gift prompt shows immediately, even
        /// over a visible regular prompt.
        /// </summary>
        public void ShowCreatedPromptGift(PromptGift prompt, bool modal = true)
        {
            _isPromptGiftVisible = true;
            
            _currentPromptGift = prompt;
            _currentPromptGift.gameObject.SetActive(true);
            
            if (modal)
            {
                ShowGreyOut();
            }
            
            StartCoroutine(ShowPromptGift_Coroutine(0.15f));
        }

        /// <summary>
        /// Sets the gift prompt reference without showing it or changing its visibility flag.
        /// </summary>
        public void SetPromptGift(PromptGift prompt)
        {
            _currentPromptGift = prompt;
        }

        private IEnumerator ShowPromptGift_Coroutine(float time)
        {
            float t = 0f;
            while (t < time)
            {
                t += Time.deltaTime;
                
                _currentPromptGift.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.SmoothStep(0f, 1f, t / time));
                
                yield return new WaitForEndOfFrame();
            }
        }
        
        /// <summary>
        /// Returns early unless a gift prompt was shown, since the hide coroutine relies on
        /// _currentPromptGift.
        /// </summary>
        public void HidePromptGift()
        {
            if (!_isPromptGiftVisible)
            {
                return;
            }
            
            StartCoroutine(HidePromptGift_Coroutine(0.15f));
        }
        
        private IEnumerator HidePromptGift_Coroutine(float time)
        {
            float t = 0f;
            while (t < time)
            {
                t += Time.deltaTime;
                
                _currentPromptGift.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, Mathf.SmoothStep(0f, 1f, t / time));
                
                yield return new WaitForEndOfFrame();
            }
            
            Destroy(_currentPromptGift.gameObject);
            
            // A visible regular prompt still needs the shared grey-out, so it is removed only when
            // none is showing.
            if (_greyOut != null && !_isPromptVisible)
            {
                Destroy(_greyOut);
                _greyOut = null;
            }
            
            _isPromptGiftVisible = false;
            
            // Gift and rate prompts are not queued themselves, but closing one drains the shared
            // prompt queue when no regular prompt is visible.
            if (!_isPromptVisible && _queuedPrompts.Count > 0)
            {
                ShowCreatedPrompt(_queuedPrompts.Dequeue());
            }
        }
        
        public bool IsPromptGiftVisible()
        {
            return _isPromptGiftVisible;
        }

        /// <summary>
        /// Mirrors the gift path: shown immediately with its own flag, sharing the grey-out with
        /// regular prompts.
        /// </summary>
        public void ShowCreatedPromptRate(PromptRate prompt, bool modal = true)
        {
            _isPromptRateVisible = true;
            
            _currentPromptRate = prompt;
            _currentPromptRate.gameObject.SetActive(true);
            
            if (modal)
            {
                ShowGreyOut();
            }
            
            StartCoroutine(ShowPromptRate_Coroutine(0.15f));
        }
        
        /// <summary>
        /// Sets the rate prompt reference without showing it or changing its visibility flag.
        /// </summary>
        public void SetPromptRate(PromptRate prompt)
        {
            _currentPromptRate = prompt;
        }
        
        private IEnumerator ShowPromptRate_Coroutine(float time)
        {
            float t = 0f;
            while (t < time)
            {
                t += Time.deltaTime;
                
                _currentPromptRate.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.SmoothStep(0f, 1f, t / time));
                
                yield return new WaitForEndOfFrame();
            }
        }
        
        public void HidePromptRate()
        {
            if (!_isPromptRateVisible)
            {
                return;
            }
            
            // Has no effect unless ShowCreatedPromptRate ran first, because the flag is checked
            // above.
            StartCoroutine(HidePromptRate_Coroutine(0.15f));
        }
        
        private IEnumerator HidePromptRate_Coroutine(float time)
        {
            float t = 0f;
            while (t < time)
            {
                t += Time.deltaTime;
                
                _currentPromptRate.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, Mathf.SmoothStep(0f, 1f, t / time));
                
                yield return new WaitForEndOfFrame();
            }
            
            Destroy(_currentPromptRate.gameObject);
            
            // Same rule as for gift prompts: the grey-out stays while a regular prompt is visible.
            if (_greyOut != null && !_isPromptVisible)
            {
                Destroy(_greyOut);
                _greyOut = null;
            }
            
            _isPromptRateVisible = false;
            
            if (!_isPromptVisible && _queuedPrompts.Count > 0)
            {
                ShowCreatedPrompt(_queuedPrompts.Dequeue());
            }
        }
        
        public bool IsPromptRateVisible()
        {
            return _isPromptRateVisible;
        }
        
        public bool GetCanUserRate()
        {
            // Decides whether to ask for a rating. NEVER_RATE always gives false. A stored version
            // below the CMS rate version gives true and resets the wait to one day; otherwise
            // LATER waits, NONE gives true and RATED gives false.
            int rateState	=	PlayerPrefs.GetInt("UserRatedState");
            if(rateState != (int)RateState.NEVER_RATE) 
            {
                int version = PlayerPrefs.GetInt("UserRatedVersion");
                if(version < MainController.Instance.CMSData.RateMyAppSettings.Version)
                {
                    PlayerPrefs.SetInt("UserRatedDays", 1);
                    return true;
                }
                if(rateState == (int)RateState.LATER)
                {
                    var strLastUserRatedTime =	PlayerPrefs.GetString("UserRatedTime");
                    // UserRatedTime holds seconds since 1970 as written by OnUserRate.
                    double lastUserRatedTime =	double.Parse(strLastUserRatedTime);
                    // Local now minus the 1970 epoch converted to local time gives seconds since
                    // the Unix epoch, matching how OnUserRate stores the time.
                    TimeSpan span			 =	DateTime.Now - (new DateTime(1970,1,1,0,0,0,0)).ToLocalTime();
                    double currentSeconds	 =	span.TotalSeconds;
                    
                    double elapsedSeconds	=	currentSeconds - lastUserRatedTime;
                    int days = PlayerPrefs.GetInt("UserRatedDays");
                    // The wait grows with each postponement. Example: days = 2 requires more than
                    // 172800 seconds since the last "later".
                    if(elapsedSeconds > 86400*days)
                    {               
                        return true;
                    }
                }
                else if(rateState != (int)RateState.RATED)
                {
                    return true;
                }
            }
            return false;
        }
        
        public void OnUserRate(RateState state)
        {
            // Stamping the current CMS version means a later version bump in the CMS re-opens the
            // rating request in GetCanUserRate.
            PlayerPrefs.SetInt("UserRatedVersion", MainController.Instance.CMSData.RateMyAppSettings.Version);
            PlayerPrefs.SetInt("UserRatedState", (int)state);
            
            // For LATER, the current time is stored and the day count incremented, so each
            // postponement lengthens the next wait by a day. Example: days 1 becomes 2, so the
            // next ask needs more than two days.
            if(state == RateState.LATER)
            {
                TimeSpan span   =	DateTime.Now - (new DateTime(1970,1,1,0,0,0,0)).ToLocalTime();
                double currentSeconds  =	span.TotalSeconds;
                string timeStr	=	String.Format("{0}", currentSeconds);			
                PlayerPrefs.SetString("UserRatedTime", timeStr);
                
                int days	= PlayerPrefs.GetInt("UserRatedDays");
                days++;
                PlayerPrefs.SetInt("UserRatedDays",days);
            }
        }

        public bool IsGreyOutVisible()
        {
            // The grey-out counts as visible only if it exists and is active in the hierarchy.
            return _greyOut != null && _greyOut.activeInHierarchy;
        }
    }
}
