/*
 * Keeps one shared registry of console commands in a case-insensitive Trie keyed by command name,
 * built by Init from a sequence of name and command pairs. Callers reach it through Instance,
 * which stays null until Init runs. Init is a Conditional method, so calls to it are compiled out
 * unless CONSOLE_INTERNALS is defined.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Rennelor.Console
{
    public struct RegistryEntry
    {
        public readonly string Name;
        public readonly ConsoleCommand Command;

        public RegistryEntry ( string name, ConsoleCommand command )
        {
            Name = name;
            Command = command;
        }
    }

    public class ConsoleRegistry
    {
        private static ConsoleRegistry _instance;

        public static ConsoleRegistry Instance
        {
            get { return _instance; }
        }

        private Trie<ConsoleCommand> _commands = new Trie<ConsoleCommand>();

        [Conditional ( "CONSOLE_INTERNALS" )]
        public static void Init ( IEnumerable<RegistryEntry> commands )
        {
            // Each Init call replaces any earlier registry. If a name appears more than once, the
            // last command with that name wins, because the Trie overwrites the node's value.
            _instance = new ConsoleRegistry ( );

            var cmdsEnumerator = commands.GetEnumerator ( );
            while ( cmdsEnumerator.MoveNext ( ) )
            {
                _instance.AddCommand ( cmdsEnumerator.Current );
            }
        }

        private ConsoleRegistry ( )
        {
        }

        private void AddCommand ( RegistryEntry cmd )
        {
            _commands.Add ( cmd.Name, cmd.Command );
        }

        public ConsoleCommand FindCommand ( string name )
        {
            return _commands.Find ( name );
        }

        public void FindMatchingKeys ( string startKey, List<string> foundKeys )
        {
            // The list is cleared first, so afterwards it holds only this query's matches rather
            // than accumulating across calls.
            foundKeys.Clear ( );

            _commands.FindMatchingKeys ( startKey, foundKeys );
        }
    }
}
