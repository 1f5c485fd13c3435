// Stand-in for Skype's COM library SKYPE4COMLib: Skype and COM cannot run here, so this keeps
// only the members that clicktoapp calls. The client counts as running once started, and
// PlaceCall writes the number it calls to standard output.
using System;

namespace SKYPE4COMLib
{
    public class Client
    {
        static bool _running;

        public bool IsRunning
        {
            get { return _running; }
        }

        public void Start(bool Minimized, bool Nosplash)
        {
            _running = true;
        }
    }

    public class Skype
    {
        Client _client = new Client();

        public Client Client
        {
            get { return _client; }
        }

        public void PlaceCall(string Target, string Target2, string Target3, string Target4)
        {
            Console.WriteLine("Skype: calling " + Target);
        }
    }
}
