// Stand-in for the UniRate rating prompt: it prints that the prompt would show. ratedThisVersion is
// false unless a test sets it.
using UnityEngine;

public class UniRate
{
	static UniRate instance;

	public static UniRate Instance { get { return instance ?? (instance = new UniRate()); } }

	public bool ratedThisVersion;

	public void PromptIfNetworkAvailable()
	{
		Debug.Log("rate: the rating prompt would show");
	}
}
