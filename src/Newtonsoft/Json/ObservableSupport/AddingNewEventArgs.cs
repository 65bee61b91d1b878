/*
 * Handler signature for AddingNew events, taking a sender and AddingNewEventArgs.
 */
using System;
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void AddingNewEventHandler(Object sender, AddingNewEventArgs e);
}
