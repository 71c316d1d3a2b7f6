using System;
using System.Collections;
using System.Collections.Generic;
using BountyStars.Api.State.Events.Responses;
using TMPro;
using UnityEngine;

/// <summary>
/// Lists the metagame events open to the player, one button each named after its system.
/// </summary>
public class MetagameEventSelectPanel : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem _eventButtonPrefab;

    [SerializeField]
    private float _buttonSpacing = 2f;

    private UserEventResponse _chosen;

    /// <summary>
    /// Runs until the player picks an event, then calls onSelected with it.
    /// </summary>
    public IEnumerator Init(List<UserEventResponse> events, Action<UserEventResponse> onSelected)
    {
        _chosen = null;
        for (int i = 0; i < events.Count; i++)
        {
            UserEventResponse metagameEvent = events[i];
            tk2dUIItem button = Instantiate(_eventButtonPrefab);
            button.transform.SetParent(transform);
            button.transform.localPosition = new Vector3(0f, -i * _buttonSpacing, 0f);
            button.GetComponentInChildren<TextMeshPro>().text = MainController.Instance.CMSData.CampaignSystemsData[metagameEvent.System].Name;
            button.OnClick += () => _chosen = metagameEvent;
        }

        while (_chosen == null)
        {
            yield return null;
        }

        AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Confirm);
        onSelected(_chosen);
    }
}
