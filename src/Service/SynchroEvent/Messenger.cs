/*
 * Declares a delegate for handlers taking an int From and message text.
 */
using System.Windows.Forms;

namespace VALREVEX.Service.SynchroEvent
{
    public delegate void ChatMessageEventHandler(int From, string Msg);
}
