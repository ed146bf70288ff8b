/*
 * Plain data holder for a named loaded resource, its load_parsent value and a type byte.
 */
using UnityEngine;

namespace Jalrinex
{
    public class JalrinexResource
    {
        public string res_name;
        public object res;
        public int load_parsent;
        public byte type;

        public JalrinexResource ()
        {
        }
    }
}
