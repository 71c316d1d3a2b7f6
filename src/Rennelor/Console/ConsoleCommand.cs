namespace Rennelor.Console
{
    /// <summary>
    /// A console command, run with the words typed after its name.
    /// </summary>
    public delegate void ConsoleCommand ( string[] args );
}
