/*
 * String-keyed event bus with typed variants for zero, one and two arguments. Each generic
 * instantiation keeps its own static table, so Messenger<bool> and Messenger<int> listeners under
 * the same name never meet. AddListener combines handlers into one multicast delegate per name,
 * RemoveListener drops the key once no handler is left, and Invoke calls every handler for the
 * name or does nothing when none is registered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class Messenger {
	
	/// <summary>
	/// Maps event names to a combined delegate; a key stays only while at least one handler is
	/// registered.
	/// </summary>
	private static Dictionary<string , Delegate> eventTable = new Dictionary<string, Delegate>();
	
	public static void AddListener(string eventType, Callback handler) {
		
		lock (eventTable) {
			
			if (!eventTable.ContainsKey(eventType)) {
			
				eventTable.Add(eventType, null);
			
			}
		
			// Delegate addition appends, so handlers run in the order added; adding the same
			// handler twice makes it run twice.
			eventTable[eventType] = (Callback) eventTable[eventType] + handler;
		
		}
		
	}
	
	public static void RemoveListener(string eventType, Callback handler) {
		
		lock (eventTable) {
			
			if (eventTable.ContainsKey(eventType)) {
			
				// Subtracting removes the last added copy of the handler; removing one never added
				// leaves the delegate unchanged.
				eventTable[eventType] = (Callback) eventTable[eventType] - handler;
				
				if (eventTable[eventType] == null) {
				
					eventTable.Remove(eventType);
				
				}
			
			}
		
		}
		
	}
		
	public static void Invoke(string eventType) {
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			
			var callback = d as Callback;
			
			if (callback != null) {
				
				// A handler that throws stops the handlers after it from running.
				callback();
			
			}
					
		}

	}
	
}

// 1 Parameter

public static class Messenger<T> {
	
	private static Dictionary<string , Delegate> eventTable = new Dictionary<string, Delegate>();
	
	public static void AddListener(string eventType, Callback<T> handler) {
		
		lock (eventTable) {
			
			if (!eventTable.ContainsKey(eventType)) {
			
				eventTable.Add(eventType, null);
			
			}
		
			eventTable[eventType] = (Callback<T>) eventTable[eventType] + handler;
		
		}
		
	}
	
	public static void RemoveListener(string eventType, Callback<T> handler) {
		
		lock (eventTable) {
			
			if (eventTable.ContainsKey(eventType)) {
			
				eventTable[eventType] = (Callback<T>) eventTable[eventType] - handler;
				
				if (eventTable[eventType] == null) {
				
					eventTable.Remove(eventType);
				
				}
			
			}
		
		}
		
	}
	
	public static void Invoke(string eventType, T arg1) {
		
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			
			var callback = d as Callback<T>;
			
			if (callback != null) {
				
				callback(arg1);
			
			}
					
		}

	}
}

// 2 Arguments

public static class Messenger<T, U> {
	
	private static Dictionary<string , Delegate> eventTable = new Dictionary<string, Delegate>();
	
	public static void AddListener(string eventType, Callback<T, U> handler) {
		
		lock (eventTable) {
			
			if (!eventTable.ContainsKey(eventType)) {
			
				eventTable.Add(eventType, null);
			
			}
		
			eventTable[eventType] = (Callback<T, U>) eventTable[eventType] + handler;
		
		}
		
	}
	
	public static void RemoveListener(string eventType, Callback<T, U> handler) {
		
		lock (eventTable) {
			
			if (eventTable.ContainsKey(eventType)) {
			
				eventTable[eventType] = (Callback<T, U>) eventTable[eventType] - handler;
				
				if (eventTable[eventType] == null) {
				
					eventTable.Remove(eventType);
				
				}
			
			}
		
		}
		
	}

	public static void Invoke(string eventType, T arg1, U arg2) {
		
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			
			var callback = d as Callback<T, U>;
			
			if (callback != null) {
				
				callback(arg1, arg2);
			
			}
					
		}

	}
	
}
