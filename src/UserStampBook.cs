/*
 * Copies one stamp book's server state into a client object and resolves its content definition by
 * StampBookId from MainController's loaded data, once, at construction.
 */
using System;
using System.Collections.Generic;
using BountyStars.Api.State.StampBooks;
using BountyStars.Api.State.StampBooks.Responses;
using Rennelor;
using CMS;

public class UserStampBook
{
	public string StampBookId { get; set;}
	public int DateReached { get; set;}
	public DateTimeOffset LastCollected { get; set;}
	public Dictionary<int,StampBookRewardResponse> CollectedRewards { get; set; }
	public StampBook CMSDef;

	public UserStampBook(StampBookResponse response)
	{
		StampBookId = response.StampBookId;
		DateReached = response.DateReached;
		LastCollected = response.LastCollected;
		CollectedRewards = response.CollectedRewards;
		CMSDef = MainController.Instance.CMSData.StampBooksData[StampBookId];
	}
}
