using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// A client for interacting with Play Games Events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Retrieve all of the events the current player has access to.
        /// </summary>
        /// <param name="source">Specifies where the data should be retrieved from.</param>
        /// <param name="callback">Callback invoked with the result of the operation.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Retrieve a Play Games Event.
        /// </summary>
        /// <param name="source">Specifies where the data should be retrieve from.</param>
        /// <param name="eventId">The ID of the Event being requested.</param>
        /// <param name="callback">Callback invoked with the result of the operation.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increment the current player's progress in a Play Games Event.
        /// </summary>
        /// <param name="eventId">The ID of the event to increment.</param>
        /// <param name="stepsToIncrement">The number of steps to increment the Event by.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
