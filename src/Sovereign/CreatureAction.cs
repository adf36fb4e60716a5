/*
 * Start, Run and End take the same path: each calls the public method named by routine on the
 * creature's runtime type, with the list as its arguments, so the phase is not told apart here.
 */
using System.Collections.Generic;
using Sovereign.Creature;

namespace Sovereign
{
    //runs a creature's routine, such as Move or Follow, by its name
    public static class CreatureAction
    {
        public static void StartAction(CreatureBase creature, string routine, List<object> parameters)
        {
            Call(creature, routine, parameters);
        }

        public static void RunAction(CreatureBase creature, string routine, List<object> parameters)
        {
            Call(creature, routine, parameters);
        }

        public static void EndAction(CreatureBase creature, string routine, List<object> parameters)
        {
            Call(creature, routine, parameters);
        }

        private static void Call(CreatureBase creature, string routine, List<object> parameters)
        {
            // If there is no public method of that name, GetMethod gives null and this throws a
            // NullReferenceException; a wrong argument count or wrong types make Invoke throw.
            creature.GetType().GetMethod(routine).Invoke(creature, parameters.ToArray());
        }
    }
}
