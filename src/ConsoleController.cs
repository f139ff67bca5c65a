/*
 * Holds a console command's handler, parameter candidates and multiple-argument flag.
 */
using Assets.Scripts.System.Application;

public class ConsoleController
{
    public class Command
    {
        public CommandHandler handler = null;
        public string[] paramCandidates;
        public bool multipleArgs = false;
    }
}
