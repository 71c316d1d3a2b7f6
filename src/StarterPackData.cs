/*
 * Tracks one active starter pack and a queue of upcoming ones, each with a start and expiry time.
 * Packs come from CMS content (starting now), from the server's current pack (server dates), or
 * from a queued entry (unlock time plus the pack's Duration in hours). Reading Current drops an
 * expired pack and promotes the queued pack that started earliest, among those that have started
 * and not yet expired.
 */
using System;
using System.Collections.Generic;
using BountyStars.Api.State.Users.Responses;
using CMS;
using Rennelor;

public class StarterPackData {
    public StarterPack CmsData { get; private set; }
    public DateTimeOffset StartDate { get; private set; }
    public DateTimeOffset ExpiryDate { get; private set; }

    public StarterPackData(StarterPack cms) {
        CmsData = cms;
        // Uses local time, and the expiry is Duration hours later.
        var now = DateTime.Now;
        StartDate = new DateTimeOffset(now);
        var expiryDate = now.AddHours(cms.Duration);
        ExpiryDate = new DateTimeOffset(expiryDate);
    }

    public StarterPackData(CurrentStarterPackResponse response) {
        CmsData = MainController.Instance.CMSData.StarterPackData[response.ContentId];
        StartDate = response.UnlockedDate;
        ExpiryDate = response.ExpiryDate;
    }

    public StarterPackData(QueuedStarterPackResponse response) {
        CmsData = MainController.Instance.CMSData.StarterPackData[response.ContentId];
        StartDate = response.UnlockedDate;
        ExpiryDate = response.UnlockedDate.AddHours(CmsData.Duration);
    }
}
public class StarterPacksData {
    public StarterPackData _current;
    public StarterPackData Current {
        get {
            if (_current != null && _current.ExpiryDate < DateTime.Now) {
                _current = null;
            }
            if (_current == null) {
                var now = new DateTimeOffset(DateTime.Now);
                // Starting the offset at now means only packs that have already started can
                // qualify. Each match lowers the offset, so the earliest start wins. Example: of
                // two packs that started 2 and 5 hours ago, the 5-hour one is chosen.
                var offset = now;
                StarterPackData found = null;
                foreach (var queued in Queued) {
                    if (queued.StartDate < offset && queued.ExpiryDate > DateTime.Now) {
                        found = queued;
                        offset = queued.StartDate;
                    }
                }
                if (found != null) {
                    // The promoted pack leaves the queue, so it cannot be chosen again.
                    Queued.Remove(found);
                }
                _current = found;
            }
            return _current;
        }
        private set => _current = value;
    }
    public List<StarterPackData> Queued { get; private set; }

    public StarterPacksData() {
        Queued = new List<StarterPackData>();
    }

    public void ParseResponse(StarterPackResponse starterPackResponse) {
        if (starterPackResponse.CurrentStarterPack == null) {
            Current = null;
        }
        else {
            Current = new StarterPackData(starterPackResponse.CurrentStarterPack);
        }
        // The queue is replaced entirely by the server's list.
        Queued = new List<StarterPackData>();
        foreach (var queuedStarterPack in starterPackResponse.QueuedStarterPacks) {
            Queued.Add(new StarterPackData(queuedStarterPack));
        }
    }

    public void RemoveCurrent() {
        _current = null;
    }

    /// <summary>
    /// Queues every CMS pack that unlocks at exactly this level, each timed from now.
    /// </summary>
    public void AddStarterPacksPerLevel(int level) {
        foreach (var starterPack in MainController.Instance.CMSData.StarterPackData) {
            if (starterPack.Value.UnlocksAtLevel == level) {
                Queued.Add(new StarterPackData(starterPack.Value));
            }
        }
    }
}
