// The heroes' animator controller: their states, the transitions their parameters take and the
// animation events that strike and throw.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class Hero
    {
        static RuntimeAnimatorController _controller;

        public static RuntimeAnimatorController Controller
        {
            // Built on first use and then shared, so every hero animates with the same controller
            // instance.
            get { return _controller ?? (_controller = MakeController()); }
        }

        static RuntimeAnimatorController MakeController()
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController { name = "Hero", DefaultState = "MainIdle" };
            // Looping states have no Length or Exit and hold until a transition leaves them; the
            // timed ones fall back to Run when their Length runs out.
            c.States.Add(new RuntimeAnimatorController.State { Name = "MainIdle", Tag = "MainIdle", Loop = true });
            c.States.Add(new RuntimeAnimatorController.State { Name = "Run", Tag = "Run", Loop = true });
            c.States.Add(new RuntimeAnimatorController.State { Name = "Jump", Tag = "Jump", Length = 0.6f, Exit = "Run" });
            c.States.Add(new RuntimeAnimatorController.State { Name = "Hit", Tag = "Hit", Length = 0.4f, Exit = "Run" });
            c.States.Add(new RuntimeAnimatorController.State { Name = "Death", Tag = "Death", Loop = true });
            // Exhausted carries the Death tag, so anything testing the tag sees it as a death.
            c.States.Add(new RuntimeAnimatorController.State { Name = "Exhausted", Tag = "Death", Loop = true });
            c.States.Add(new RuntimeAnimatorController.State { Name = "Fly", Tag = "Fly", Loop = true });
            c.States.Add(new RuntimeAnimatorController.State { Name = "JetPack", Tag = "JetPack", Length = 0.3f, Exit = "Run" });
            // Strikes: the swing's phases (1 perfect, 2 hit, 3 back, 0 done) reach AnimatorEvents.
            foreach (string strike in new[] { "Roll", "AttackLeft", "AttackRight" })
            {
                // Roll keeps its own tag while both swings share Attack. All four phase events
                // fall before the 0.85 length, so phase 0 fires before the exit to Run.
                RuntimeAnimatorController.State s = new RuntimeAnimatorController.State { Name = strike, Tag = strike == "Roll" ? "Roll" : "Attack", Length = 0.85f, Exit = "Run" };
                s.Events.Add(new RuntimeAnimatorController.Event { Time = 0f, Function = "OnAttackPhase", Parameter = 1 });
                s.Events.Add(new RuntimeAnimatorController.Event { Time = 0.15f, Function = "OnAttackPhase", Parameter = 2 });
                s.Events.Add(new RuntimeAnimatorController.Event { Time = 0.7f, Function = "OnAttackPhase", Parameter = 3 });
                s.Events.Add(new RuntimeAnimatorController.Event { Time = 0.8f, Function = "OnAttackPhase", Parameter = 0 });
                c.States.Add(s);
            }
            // Throws: the axe (0) or the grenade (1) leaves the hand partway through.
            for (int i = 0; i < 2; i++)
            {
                RuntimeAnimatorController.State s = new RuntimeAnimatorController.State { Name = i == 0 ? "Throw" : "ThrowBeer", Tag = "Throw", Length = 0.4f, Exit = "Run" };
                // At 0.15 of a 0.4 state, the throw leaves the hand before the state ends.
                s.Events.Add(new RuntimeAnimatorController.Event { Time = 0.15f, Function = "OnThrow", Parameter = i });
                c.States.Add(s);
            }
            // Each bool, named by the key, leads to the state named by the value. Only Left and
            // Right differ from their state's name.
            foreach (KeyValuePair<string, string> t in new Dictionary<string, string>
            {
                { "Death", "Death" }, { "Exhausted", "Exhausted" }, { "Fly", "Fly" }, { "JetPack", "JetPack" }, { "Jump", "Jump" },
                { "Roll", "Roll" }, { "Left", "AttackLeft" }, { "Right", "AttackRight" }, { "Throw", "Throw" },
                { "ThrowBeer", "ThrowBeer" }, { "Hit", "Hit" }, { "Run", "Run" }
            })
            {
                c.Transitions.Add(new RuntimeAnimatorController.Transition { Bool = t.Key, To = t.Value });
            }
            // Fly loops with no Exit, so this takes it back to Run when the Fly bool turns false.
            c.Transitions.Add(new RuntimeAnimatorController.Transition { From = "Fly", Bool = "Fly", BoolValue = false, To = "Run" });
            return c;
        }
    }
}
