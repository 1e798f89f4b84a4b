/*
 * Declares three empty event argument types that carry no data beyond EventArgs.
 */
using System;

namespace MesaUtilities.ParsingService
{
    public class GetAccountInfoCompletedEventArgs : EventArgs
    {
    }

    public class ParseJobOrderCompletedEventArgs : EventArgs
    {
    }

    public class ParseResumeCompletedEventArgs : EventArgs
    {
    }
}
