/*
 * Keeps the mailbox letters in memory as a simple list that other code fills, trims by id, and
 * reads back as an array copy.
 */
using UnityEngine;
using System.Collections.Generic;
using JiniUtilities;

public class GameLetterboxManager : MonoSingleton<GameLetterboxManager>
{

    private List<TBLetter> letterList = new List<TBLetter>();

    public void AddLetter(TBLetter letter)
    {
        letterList.Add(letter);
    }

    public void RemoveLetter(int id)
    {
        // Removes only the first letter with the id. The break also ends the loop before the
        // modified list is enumerated again, which would throw.
        foreach (TBLetter letter in letterList)
        {
            if (letter.id == id)
            {
                letterList.Remove(letter);
                break;
            }
        }
    }

    public void RemoveLetterAll()
    {
        letterList.Clear();
    }

    public int GetLetterCount()
    {
        return letterList.Count;
    }

    public TBLetter[] GetLetter()
    {
        return letterList.ToArray();
    }
}
