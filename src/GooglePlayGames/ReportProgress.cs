/*
 * Callback signature for reporting progress on an id; success comes back as a bool.
 */
namespace GooglePlayGames
{
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
