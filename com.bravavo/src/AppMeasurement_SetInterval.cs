/*
 * Runs a handler repeatedly on a System.Timers timer and hands back an integer id for stopping it
 * later. Each timer and its converted handler sit at the same index in two parallel static lists.
 * setInterval starts the timer, then fills the first null slot or appends one. clearInterval turns
 * the id back into that slot, nulls both entries, disables the timer and detaches the handler.
 * Freed slots are reused, so an id can come back.
 */
using System;
using System.Timers;
using System.Collections.Generic;

namespace com.bravavo
{
    public class AppMeasurement_SetInterval
    {

        private class DispatcherTimer : Timer
        {
        };
        private static List<object> intervalList = new List<object>();
        private static List<object> intervalHandlerList = new List<object>();

	    public static int setInterval(EventHandler handler, int intervalTime) 
        {
            DispatcherTimer timer;
            int slot = 0;

		    timer = new DispatcherTimer();
            // Keeps the converted delegate so clearInterval can unsubscribe this exact instance.
            ElapsedEventHandler convHandler = new ElapsedEventHandler( handler.Invoke );

            timer.Interval = intervalTime;
            timer.Elapsed += convHandler ;
            timer.Enabled = true;

            // The lists are shared by timer callbacks on pool threads, so slots are handed out
            // and cleared under one lock.
            lock (intervalList)
            {
                for(slot=0;slot<intervalList.Count;slot++)
                {
				    if(intervalList[slot] == null)
                    {
					    intervalList[slot] = timer;
					    intervalHandlerList[slot] = convHandler;
					    // Ids are one-based: slot 0 returns 1.
					    return slot+1;
				    }
			    }

			    intervalList.Add(timer);
			    intervalHandlerList.Add(convHandler);

			    // After a full scan, slot equals the old Count, which is the index of the entry
			    // just appended.
			    return slot+1;
            }
	    }

	    public static void clearInterval(int intervalNum) {
            lock (intervalList)
            {
			    // An id of 0 or above the list length throws ArgumentOutOfRangeException; an
			    // already cleared id falls through the null check.
			    intervalNum--;
			    if(intervalList[intervalNum] != null) {
                    DispatcherTimer tempTimer = (DispatcherTimer)intervalList[intervalNum];
                    ElapsedEventHandler tempHandler = (ElapsedEventHandler)intervalHandlerList[intervalNum];

				    intervalHandlerList[intervalNum] = null;
				    intervalList[intervalNum] = null;

                    tempTimer.Enabled = false;
                    tempTimer.Elapsed -= tempHandler;
			    }
            }
	    }
    }
}
