/*
 * Recycles instances of a type that has a parameterless constructor, using two lists: inactives_
 * holds free objects and actives_ holds those handed out. Objects only move between the lists and
 * are never destroyed or reset, so a reused object keeps its old state. After release both lists
 * are null, and any further call fails.
 */
using System;
using System.Collections.Generic;

namespace Jalrinex
{
  
    public class JalrinexPool<Type> where Type : new()
    {
        public JalrinexPool (int alloc_num)
        {
	    
            init (alloc_num);
        }
    	
        ~JalrinexPool ()
        {
        }

        public void release ()
        {
	
            if (actives_ != null) {
                for (int i = 0; i < actives_.Count; i++) {	
                    actives_ [i] = default(Type);
                }
                actives_ = null;
            }
            if (inactives_ != null) {
                for (int i = 0; i < inactives_.Count; i++) {	
                    inactives_ [i] = default(Type);
                }
                inactives_ = null;
            }
        }

        private void init (int num)
        {
            release ();
            actives_ = new List<Type> (num);
            inactives_ = new List<Type> (num);
            for (int i = 0; i < num; i++) {
                allocate ();
		
            }
        }
	
        private void allocate ()
        {
            inactives_.Add (new Type ());
        }
        public void Clear ()
        {
            while (0 < actives_.Count) {
                inactives_.Add (actives_ [0]);
                actives_.RemoveAt (0);
            }	
        }
        public Type Create ()
        {
            if (0 >= inactives_.Count) {
                // Builds a new object only when none is free: a pool built for 2 grows to three
                // objects on the third Create.
                allocate ();
            }
            Type Actor = inactives_ [0];
            inactives_.RemoveAt (0);	
            actives_.Add (Actor);
            return Actor;
        }
        public void Remove (Type o)
        {
            // An object that is not active, including one already returned, is ignored, so a
            // double Remove cannot put it twice on the free list.
            if (actives_.Remove (o)) {
                inactives_.Add (o);	
            }
        }
        public void RemoveAt (int index)
        {
            // An index at or past Count is ignored; a negative index still throws from the list.
            if (actives_.Count <= index) {
                return;
            }
		
            Type Actor = actives_ [index];
		
            inactives_.Add (Actor);
            actives_.RemoveAt (index);
		
        }
        public int Count {
            get{ return actives_.Count;}
        }

        /// <summary>
        /// Returns the live active list, not a copy, so changes made to it from outside bypass the
        /// pool.
        /// </summary>
        public List<Type> NowArray {
            get{ return actives_;}
        }

        public Type this [int i] {
            get{ return actives_ [i];}
        }

        private List<Type> actives_ = null;
        private List<Type> inactives_ = null;
    }
}
