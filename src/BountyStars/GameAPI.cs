using System;
using System.Collections.Generic;
using BountyStars.Api.State.Bounties.Requests;
using BountyStars.Api.State.Bounties.Responses;
using BountyStars.Api.State.Campaigns.Requests;
using BountyStars.Api.State.Campaigns.Responses;
using BountyStars.Api.State.Errors.Responses;
using BountyStars.Api.State.Events.Responses;
using BountyStars.Api.State.Identities.Requests;
using BountyStars.Api.State.Messages.Requests;
using BountyStars.Api.State.Sessions;
using BountyStars.Api.State.Sessions.Responses;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars
{
    /// <summary>
    /// The game server's calls, sent through one Connector. Login keeps the identity it used so
    /// the Connector can log in again when a session expires.
    /// </summary>
    public class GameAPI
    {
        private Connector _connector;
        private IdentityRequest _identity;
        private Func<string, bool> _contentUpdateCallback;

        public GameAPI(string url)
        {
            _connector = new Connector(url, this, MainController.Instance.PopupController);
        }

        public Connector Connector
        {
            get { return _connector; }
        }

        public void Login(Action onLoggedIn, string lcdUserId, string lcdToken, bool hideSpinner, Func<string, bool> contentUpdateCallback, bool autoRetry)
        {
            _identity = new IdentityRequest { Type = IdentityType.Lcd, Identifier = lcdUserId, Password = lcdToken };
            _contentUpdateCallback = contentUpdateCallback;
            Login(onLoggedIn, hideSpinner, autoRetry);
        }

        public void Login(Action onLoggedIn, bool hideSpinner)
        {
            Login(onLoggedIn, hideSpinner, true);
        }

        private void Login(Action onLoggedIn, bool hideSpinner, bool autoRetry)
        {
            _connector.Post<IdentityRequest, SessionDataResponse>("/identity/login", _identity, delegate (SessionDataResponse session)
            {
                _connector.SetAuthorizationCredentials(session.AccessKey, session.AccessSecret);
                if (!string.IsNullOrEmpty(session.Bucket))
                    _connector.SetUserBucket(session.Bucket);

                if (onLoggedIn != null)
                    onLoggedIn();
            }, null, true, hideSpinner, false, autoRetry, _contentUpdateCallback);
        }

        public void GetUser(Action<UserResponse> callback, bool hideSpinner)
        {
            _connector.Get("/user", callback, null, hideSpinner);
        }

        public void SubmitBountyStep(BountyStepRequest step, Action<BountyResponse> callback, Func<ErrorResponse, bool> errorCallback)
        {
            _connector.Post("/bounty/update", step, callback, errorCallback);
        }

        public void TrashCargoItems(List<CargoRequest> cargo, Action<CampaignResponse> callback, Func<ErrorResponse, bool> errorCallback)
        {
            _connector.Post("/campaign/cargo/trash", new CampaignTrashCargoRequest { CargoItems = cargo }, callback, errorCallback);
        }

        /// <summary>
        /// The metagame events open to the user.
        /// </summary>
        public void GetMetagameEvents(Action<List<UserEventResponse>> callback, Func<ErrorResponse, bool> errorCallback)
        {
            _connector.Get("/events", callback, errorCallback);
        }

        /// <summary>
        /// Claims a message's rewards; nothing waits for the answer.
        /// </summary>
        public void ClaimMessage(string messageId)
        {
            _connector.Post<MessageClaimRequest, object>("/messages/claim", new MessageClaimRequest { MessageId = messageId }, null);
        }
    }
}
