/*
 * Wraps each server endpoint as a method that posts or gets through the shared Connector and hands
 * the parsed answer to a callback. The LCD Login has to run first: it stores the identity and the
 * content-update callback in fields, and the private Login re-sends them, so the short public
 * Login depends on it. A successful login puts the session's key and secret on the Connector, and
 * the bucket when one is given, before any caller code runs. Ship calls name the ship in the path,
 * while mothership calls need no id.
 */
using System;
using System.Collections.Generic;
using BountyStars.Api.State.Bounties.Requests;
using BountyStars.Api.State.Bounties.Responses;
using BountyStars.Api.State.Campaigns.Requests;
using BountyStars.Api.State.Campaigns.Responses;
using BountyStars.Api.State.Errors.Responses;
using BountyStars.Api.State.Events.Responses;
using BountyStars.Api.State.Identities.Requests;
using BountyStars.Api.State.Inventory.Requests;
using BountyStars.Api.State.Inventory.Responses;
using BountyStars.Api.State.Messages.Requests;
using BountyStars.Api.State.Sessions;
using BountyStars.Api.State.Sessions.Responses;
using BountyStars.Api.State.Ships.Requests;
using BountyStars.Api.State.Ships.Responses;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars
{
    /// <summary>
    /// The game server's calls, sent through one Connector. Login keeps the identity it used so
    /// the Connector can log in again when a session expires.
    /// </summary>
    public class GameAPI
    {
        /// <summary>
        /// Built once in the constructor and shared by every call, so credentials set at login
        /// carry over to all later requests.
        /// </summary>
        private Connector _connector;
        /// <summary>
        /// Null until the LCD Login sets it, and replaced on each LCD Login.
        /// </summary>
        private IdentityRequest _identity;
        /// <summary>
        /// Passed to the Connector with the login post only, never with the other calls.
        /// </summary>
        private Func<string, bool> _contentUpdateCallback;

        /// <summary>
        /// Reads MainController.Instance, so that singleton and its PopupController must exist
        /// before a GameAPI is built.
        /// </summary>
        public GameAPI(string url)
        {
            _connector = new Connector(url, this, MainController.Instance.PopupController);
        }

        public Connector Connector
        {
            get { return _connector; }
        }

        /// <summary>
        /// Overwrites the stored identity and callback before posting, so a second LCD Login with
        /// other credentials replaces the first for every later re-login.
        /// </summary>
        public void Login(Action onLoggedIn, string lcdUserId, string lcdToken, bool hideSpinner, Func<string, bool> contentUpdateCallback, bool autoRetry)
        {
            _identity = new IdentityRequest { Type = IdentityType.Lcd, Identifier = lcdUserId, Password = lcdToken };
            _contentUpdateCallback = contentUpdateCallback;
            Login(onLoggedIn, hideSpinner, autoRetry);
        }

        /// <summary>
        /// Re-sends the identity stored by the LCD Login with automatic retry on, so it is only
        /// usable after that Login has run.
        /// </summary>
        public void Login(Action onLoggedIn, bool hideSpinner)
        {
            Login(onLoggedIn, hideSpinner, true);
        }

        private void Login(Action onLoggedIn, bool hideSpinner, bool autoRetry)
        {
            // The login answer is a SessionDataResponse holding the access key, the secret and the
            // bucket.
            _connector.Post<IdentityRequest, SessionDataResponse>("/identity/login", _identity, delegate (SessionDataResponse session)
            {
                // Credentials are set before onLoggedIn runs, so calls made from inside that
                // callback already go out signed.
                _connector.SetAuthorizationCredentials(session.AccessKey, session.AccessSecret);
                // An empty or missing bucket leaves whatever bucket the Connector already has.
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
            // The list is wrapped in a CampaignTrashCargoRequest body; the answer comes back as a
            // CampaignResponse.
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
            // The answer type is object and no callback is given, so whatever the server returns
            // is dropped.
            _connector.Post<MessageClaimRequest, object>("/messages/claim", new MessageClaimRequest { MessageId = messageId }, null);
        }

        /// <summary>
        /// Installs held schematics on a ship, for coins.
        /// </summary>
        public void PurchaseSchematicUpgrade(string shipId, ShipSchematicUpgradeRequest request, Action<ShipSchematicUpgradeResponse> callback)
        {
            // The ship's id is joined straight into the path, for example "/ships/abc/upgrade" for
            // shipId "abc"; the schematics travel in the body.
            _connector.Post("/ships/" + shipId + "/upgrade", request, callback);
        }

        /// <summary>
        /// Installs held golden schematics on the mothership, for coins.
        /// </summary>
        public void PurchaseGoldenSchematicUpgrade(MothershipSchematicUpgradeRequest request, Action<MothershipSchematicUpgradeResponse> callback)
        {
            // No id is in the path, as the user has one mothership.
            _connector.Post("/mothership/upgrade", request, callback);
        }

        /// <summary>
        /// Raises a ship to the next rarity (its ability or extra cargo space), for coins.
        /// </summary>
        public void PurchaseAbilityUpgrade(string shipId, ShipAbilityUpgradeRequest request, Action<ShipAbilityUpgradeResponse> callback)
        {
            // Same path shape as the schematic upgrade, ending "/ability"; the target rarity
            // travels in the body.
            _connector.Post("/ships/" + shipId + "/ability", request, callback);
        }

        public void PurchaseMothershipAbilityUpgrade(MothershipAbilityUpgradeRequest request, Action<MothershipAbilityUpgradeResponse> callback)
        {
            _connector.Post("/mothership/ability", request, callback);
        }

        /// <summary>
        /// Deletes held items; the answer lists the ones deleted.
        /// </summary>
        public void DeleteInventoryItems(InventoryDeletionRequest request, Action<InventoryDeletionResponse> callback)
        {
            _connector.Post("/inventory/delete", request, callback);
        }
    }
}
