/*
 * Tests a list of tasks against the game log and sets Result to true as soon as one task has no
 * finished entry logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class RequirementsTester
    {
        private List<GameTask> _gameTasks;
        private bool _result;

        public bool Result
        {
            get { return _result; }
        }

        public RequirementsTester(List<GameTask> gameTasks)
        {
            _gameTasks = gameTasks;
        }

        public void Check(GameLogData gameLogData)
        {
            // Result is reset on every call, and an empty task list leaves it false. Example: with
            // tasks 1 and 2, where only task 1 is logged as finished, Result becomes true at task
            // 2.
            _result = false;
            if (_gameTasks.Count <= 0)
            {
                return;
            }

            foreach (var gT in _gameTasks)
            {
                if (!gameLogData.ExistLoggedFinishedTask(gT.Id))
                {
                    _result = true;
                    return;
                }
            }
        }
    }
}
