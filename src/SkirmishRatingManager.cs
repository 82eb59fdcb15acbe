/*
 * Keeps the persisted skirmish rating. A ranked match takes a stake off the rating when it starts.
 * A loss keeps the stake off, a draw gives it back, and a win gives it back plus a gain that
 * shrinks as rating rises. Every change clears the synced flag. synchronizeRating, hooked to login
 * and lobby entry, uploads the stored value and sets the flag on success.
 */
using UnityEngine;

public class SkirmishRatingManager : Singleton<SkirmishRatingManager>
{
	private PersistedValue rating;
	private PersistedValue isSynchronized;
	/// <summary>
	/// Stake taken at match start and not yet settled; getRating adds it back, so the rating it
	/// reports leaves the stake out.
	/// </summary>
	private int currentlyDeductedRating;

	private const int MIN_RATING = 500;
	private const int AVERAGE_RATING = 1500;
	private const int AVERAGE_RATING_CHANGE = 24;

	public void initialise()
	{
		rating = new PersistedValue(PersistedKey.SKIRMISH_RATING, 0);
		isSynchronized = new PersistedValue(PersistedKey.SKIRMISH_RATING_SYNCED, 0);

		Singleton<PlayfabManager>.Instance.onLoggedIn += synchronizeRating;
		mLobbyNavigator.onLobbyEntered += synchronizeRating;
	}

	public void rankedMatchStarted(int opponentRating)
	{
		deductRating(opponentRating);
	}

	private void deductRating(int opponentRating)
	{
		int rating = this.rating.getValue();

		currentlyDeductedRating = 0;
		isSynchronized.setBool(false);

		if (rating > MIN_RATING)
		{
			int ratingDiff = rating - opponentRating;
			// Being above the opponent raises the stake. For example, 1500 against 1300 gives diff
			// 100 and (1600/1500)*24 = 25.6, so the stake is 25, and it never exceeds the rating
			// above 500.
			ratingDiff = Mathf.Clamp(ratingDiff / 2, -MIN_RATING, MIN_RATING);

			float ratingChange = ((float)rating + (float)ratingDiff) / (float)AVERAGE_RATING;
			ratingChange *= AVERAGE_RATING_CHANGE;

			currentlyDeductedRating = (int)ratingChange;

			if(currentlyDeductedRating > rating - MIN_RATING)
			{
				currentlyDeductedRating = rating - MIN_RATING;
			}
		}

		// The stake is at least 10 but never more than the whole rating; at or below 500 the
		// formula is skipped, so a rating of 400 loses 10.
		if(currentlyDeductedRating < 10)
		{
			currentlyDeductedRating = 10;
		}
		if(currentlyDeductedRating > rating)
		{
			currentlyDeductedRating = rating;
		}

		this.rating.setValue(rating - currentlyDeductedRating);
	}

	public int rankedMatchLost()
	{
		if (currentlyDeductedRating == 0)
		{
			return 0;
		}

		isSynchronized.setBool(false);

		// Returns the stake as a negative number and forgets it, leaving the rating lowered; with
		// no stake it returns 0.
		int gain = -currentlyDeductedRating;
		currentlyDeductedRating = 0;

		return gain;
	}

	public void rankedMatchDraw()
	{
		isSynchronized.setBool(false);

		int currentRating = rating.getValue();
		rating.setValue(currentRating + currentlyDeductedRating);
		currentlyDeductedRating = 0;
	}

	public int rankedMatchWon(int opponentRating)
	{
		Debug.Log("RATING MANAGER - won game; currentlyDeducted: " + currentlyDeductedRating);

		isSynchronized.setBool(false);

		int rating = this.rating.getValue();

		float ratingChange = 100f;

		if (rating > MIN_RATING)
		{
			int ratingDiff = rating - opponentRating;
			ratingDiff = Mathf.Clamp(ratingDiff / 2, -250, 250);

			// The gain falls as rating rises: 1500 against an equal opponent gives 24, and 3000
			// against 3000 gives 12, clamped below to 10 and above to 100; at 500 or less it is
			// 100.
			ratingChange = (float)AVERAGE_RATING / ((float)rating + (float)ratingDiff);
			ratingChange *= AVERAGE_RATING_CHANGE;
		}

		if(ratingChange > 100)
		{
			ratingChange = 100;
		}

		if(ratingChange < 10)
		{
			ratingChange = 10;
		}

		this.rating.setValue(rating + (int)ratingChange + currentlyDeductedRating);
		currentlyDeductedRating = 0;

		Singleton<GlobalCallbacksManager>.Instance.ratingGained();

		return (int)ratingChange;
	}

	public int getUndeductedRating()
	{
		return getRating();
	}

	public int getRating()
	{
		// Initialises on demand if initialise has not run yet.
		if (rating == null)
		{
			initialise();
		}
		return rating.getValue() + currentlyDeductedRating;
	}

	public RatingBracket getBracket(int rating)
	{
		// Brackets are 200 wide: 1450 is SILVER4, and 2200 and above is GOLD4.
		if (rating < 200)
		{
			return RatingBracket.BRONZE1;
		}
		else if (rating < 400)
		{
			return RatingBracket.BRONZE2;
		}
		else if (rating < 600)
		{
			return RatingBracket.BRONZE3;
		}
		else if (rating < 800)
		{
			return RatingBracket.BRONZE4;
		}
		else if (rating < 1000)
		{
			return RatingBracket.SILVER1;
		}
		else if (rating < 1200)
		{
			return RatingBracket.SILVER2;
		}
		else if (rating < 1400)
		{
			return RatingBracket.SILVER3;
		}
		else if (rating < 1600)
		{
			return RatingBracket.SILVER4;
		}
		else if (rating < 1800)
		{
			return RatingBracket.GOLD1;
		}
		else if (rating < 2000)
		{
			return RatingBracket.GOLD2;
		}
		else if (rating < 2200)
		{
			return RatingBracket.GOLD3;
		}
		else
		{
			return RatingBracket.GOLD4;
		}
	}

	private void synchronizeRating()
	{
		// Skips the upload when already synced; the flag is set back only in the success callback.
		if (isSynchronized.getBool())
		{
			return;
		}

		Singleton<PlayfabManager>.Instance.setStatistic("Skirmish score", rating.getValue(), () =>
		{
			isSynchronized.setBool(true);
		});
	}
}
