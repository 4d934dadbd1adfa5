// Stand-in for Doozy's messaging (Doozy.Engine): GameEventMessage.SendEvent(name) delivers a game event to every
// listener added with Message.AddListener<GameEventMessage> (the start program reacts, e.g. by showing a view).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Doozy.Engine
{
    public class GameEventMessage
    {
        public readonly string EventName;

        public GameEventMessage(string eventName)
        {
            EventName = eventName;
        }

        public static void SendEvent(string eventName)
        {
            Message.Send(new GameEventMessage(eventName));
        }
    }

    public static class Message
    {
        private static readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

        public static void AddListener<T>(Action<T> callback)
        {
            if (!listeners.TryGetValue(typeof(T), out List<Delegate> list))
            {
                list = new List<Delegate>();
                listeners[typeof(T)] = list;
            }
            list.Add(callback);
        }

        public static void RemoveListener<T>(Action<T> callback)
        {
            if (listeners.TryGetValue(typeof(T), out List<Delegate> list))
            {
                list.Remove(callback);
            }
        }

        internal static void Send<T>(T message)
        {
            if (!listeners.TryGetValue(typeof(T), out List<Delegate> list))
            {
                return;
            }
            foreach (Delegate d in list.ToArray())
            {
                try
                {
                    ((Action<T>)d)(message);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
