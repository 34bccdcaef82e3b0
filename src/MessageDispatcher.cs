using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Internal communication
/// </summary>
public sealed class MessageDispatcher 
{
	private class MessageObserverList : List<IMessageObserver>
	{
	}

	/// <summary>
	/// Single shared dispatcher; the private constructor keeps every caller on this one instance.
	/// </summary>
	private static readonly MessageDispatcher instance = new MessageDispatcher();
	private Queue<IMessage> messagesToDispatch = new  Queue<IMessage>();
	/// <summary>
	/// Keyed by the exact runtime type of a message. An observer of a base type never receives
	/// messages of derived types.
	/// </summary>
	private Dictionary<System.Type, MessageObserverList> observers = new Dictionary<System.Type, MessageObserverList>(100);

	public static MessageDispatcher Instance
	{
		get
		{
			return (instance);
		}
	}


	/// <summary>
	/// We dont want everyone to create it...
	/// </summary>
	private MessageDispatcher()
	{
	}

	/// <summary>
	/// Attach observer
	/// </summary>
	/// <param name="obs">Observer</param>
	/// <param name="type">Type of message you want to observe, only this type will be observed by the observer</param>
	public void attachObserver(IMessageObserver obs, System.Type type)
	{
		// Search dictionnary to find observers for this message
		MessageObserverList l = null;
		// Attaching the same observer twice to one type has no effect, so each observer is called
		// at most once per message.
		if(observers.TryGetValue(type, out l))
		{
			// an observer list has been found
			if(!l.Contains(obs))
			{
				// add observer only if not exist
				l.Add(obs);
			}
		}
		else
		{
			// new observer list, add it
			MessageObserverList l2 = new MessageObserverList();
			l2.Add(obs);
			observers.Add(type, l2);
		}
	}
	
	/// <summary>
	/// Detach an observer
	/// </summary>
	/// <param name="obs">Observer to detach</param>
	public void detachObserver(IMessageObserver obs)
	{
		// foreach list of observers found in the dictionnary, remove observer
		// if observer type has not been found then we are sure to not have it inside.
		foreach(MessageObserverList e in observers.Values)
		{
            // Removes every copy of the observer from every list, whatever type it was attached
            // for.
            while(e.Remove(obs))
                continue;
		}
	} 

	/// <summary>
	/// Post a message
	/// </summary>
	/// <param name="msg">Message!</param>
	public void postMessage(IMessage msg)
	{
		// Notifies at once and synchronously. Nothing in this class adds to the queue, so
		// dispatchMessages only drains what is already there.
		notifyObservers(msg);
	}

	/// <summary>
	/// Notify observers about the queued messages
	/// </summary>
	public void dispatchMessages()
	{
		// if there are some messages to dispatch, do it!
		while(messagesToDispatch.Count > 0)
		{
			IMessage msg = messagesToDispatch.Dequeue();
			notifyObservers(msg);
		}
	}

	private void notifyObservers(IMessage msg)
	{
		// Search observers to notify
		MessageObserverList l = null;
		// A message type with no attached observers is dropped without any error.
		if(observers.TryGetValue(msg.GetType(), out l))
		{
			// observers list founded, notify them
			int i = 0, e = l.Count; 

			// We dont use foreach as this list can be modified (remove observer) during the loop
			// so we use "for" with two verifications
			// this is a crude method, just to make sure that when an observer receive a message
			// we dont instantaneously remove it. In this case the clever option is to remove
			// it when it is called in frame
			for(; i < e; ++i) {
				// The upper bound was taken before the loop, so an observer added during
				// notification is not called for this message. If an observer is removed, the list
				// shortens and this guard stops the indexing from going out of range. The entry
				// after a removed one can then be skipped.
				if (i < l.Count)
				{
					IMessageObserver o = l[i];
					o.OnMessage(msg);
				}
			}
		}
	}

	#region ToDestroy
	public void Destroy()
	{
		// Clears both pending messages and observers. Every observer must attach again before it
		// receives anything.
		messagesToDispatch.Clear();
		observers.Clear();
	}
	#endregion

	#region toString
	/// <summary>
	/// Lower-case name, so this does not override object.ToString and is only called directly.
	/// </summary>
	public string toString()
	{
		String str = "\n[ Messages to dispatch:\n";

		// List messages to dispatch
		foreach(IMessage msg in messagesToDispatch)
		{
			str += msg + "\n";
		}

		// List observers
		str += "]\n[ Registered observers:\n";
		foreach(KeyValuePair<System.Type, MessageObserverList> p in observers)
		{
			str += "Key: " + p.Key + " Values: ";
			if(p.Value != null)
			{
				// List observers
				foreach(IMessageObserver o in p.Value)
				{
					str += o.ToString() + ",";
				}
			}
			str += "\n";
		}

		str += "]";

		return str;
	}
	#endregion
}
