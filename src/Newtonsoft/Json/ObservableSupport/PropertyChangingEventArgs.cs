/*
 * Handler signature for PropertyChanging events, taking a sender and PropertyChangingEventArgs.
 */
using System;
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void PropertyChangingEventHandler(Object sender, PropertyChangingEventArgs e);
}
