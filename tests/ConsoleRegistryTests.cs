/*
 * Checks the console's command lookup. ConsoleRegistry.Init loads name and command entries.
 * FindCommand resolves a whole key in any letter case, and FindMatchingKeys fills a caller's list
 * with the keys that share a prefix. The Trie underneath rejects keys with characters outside its
 * alphabet.
 */
using System;
using System.Collections.Generic;
using Rennelor.Console;
using Xunit;

public class ConsoleRegistryTests
{
    [Fact]
    public void FindsCommandsWhateverTheCaseAndListsMatchingKeysInOrder()
    {
        string[] received = null;
        ConsoleCommand godMode = args => received = args;
        ConsoleRegistry.Init(new[]
        {
            new RegistryEntry("god_mode", godMode),
            new RegistryEntry("gold", args => { }),
            new RegistryEntry("give_2", args => { }),
            new RegistryEntry("reset", args => { }),
        });

        ConsoleRegistry.Instance.FindCommand("GOD_Mode").Invoke(new[] { "on" });
        Assert.Equal(new[] { "on" }, received);
        // A prefix alone, or the name with a space in it, finds nothing; only the full key
        // matches.
        Assert.Null(ConsoleRegistry.Instance.FindCommand("god"));
        Assert.Null(ConsoleRegistry.Instance.FindCommand("god mode"));

        // The list starts with a stale entry to show that FindMatchingKeys replaces the list's
        // contents. Matches come back sorted, "give_2" before "god_mode" before "gold", and
        // "reset" is left out.
        var keys = new List<string> { "stale" };
        ConsoleRegistry.Instance.FindMatchingKeys("g", keys);
        Assert.Equal(new[] { "give_2", "god_mode", "gold" }, keys);
    }

    [Fact]
    public void KeyOutsideTheAlphabetCannotBeAdded()
    {
        var trie = new Trie<string>();
        // A space is outside the trie's alphabet, so Add fails with IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => trie.Add("two words", "x"));
    }
}
