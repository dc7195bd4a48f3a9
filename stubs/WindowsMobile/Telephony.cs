// Stand-in for Microsoft.WindowsMobile.Telephony, the phone's dialler: it only says which number it would dial.
using System;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string number)
        {
            Console.WriteLine("Phone.Talk: dialling " + number);
        }
    }
}
