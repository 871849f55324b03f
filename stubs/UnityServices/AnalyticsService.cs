// Stand-in for Unity Gaming Services analytics (Unity.Services.Analytics): recorded events are kept in a list instead of being sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Services.Analytics
{
    public abstract class Event
    {
        public string Name { get; }
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        protected Event(string name) => Name = name;

        protected void SetParameter(string name, object value) => Parameters[name] = value;
    }

    public sealed class AnalyticsService
    {
        public static AnalyticsService Instance { get; private set; } = new AnalyticsService();

        static AnalyticsService()
        {
            Host.Resetting += () => Instance = new AnalyticsService();
        }

        readonly string userId = Guid.NewGuid().ToString("N");
        bool collecting;

        /// The events recorded while data collection was on, oldest first.
        public List<Event> RecordedEvents { get; } = new List<Event>();

        public string GetAnalyticsUserID() => userId;
        public void StartDataCollection() => collecting = true;

        public void RecordEvent(Event e)
        {
            if (collecting) RecordedEvents.Add(e);
        }
    }
}
