/*
 * Event data carrying one received passing to its subscribers.
 */
using System;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.Communication;

public class PassingReceivedEventArgs : EventArgs
{
    public PassingReceivedEventArgs(PelvaNorPassing passing)
    {
        Passing = passing;
    }

    public PelvaNorPassing Passing { get; }
}
