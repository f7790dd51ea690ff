/*
 * Picks one steering command per AI tick from those the bot's actions added, and writes its angle
 * into the movement controller's targetDirectionAngle. A command stays current across ticks until
 * its execution time passes its Time or a command of strictly higher priority arrives. The list of
 * new commands is cleared after every update. Init has to run before Add or Update, because it
 * creates the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using WarWings.PlaneControllers;

//мы все еще можем например двигать к точке, а на определенном расстоянии от нее зажать огонь с большей привилегией.

namespace planeControllers.BotControllers
{
    public class MovementQueue //т.е. по сути она позволяет регулировать направление полета
    {
        public enum MovementPriority { Low, Mid, High }

        public void Init(PlaneMovementController controller)
        {
            _controller = controller;
            _movements = new List<MovementCommand>();
        }

        /// <summary>
        /// Converts the direction to degrees with Atan2(y, x), giving -180 to 180: (0, 1) gives 90
        /// and (-1, 0) gives 180. The z part is ignored.
        /// </summary>
        public void Add(Vector3 direction, float time, MovementPriority priority)//времми нул то перейдет на вторую
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            Add(angle, time, priority);
        }

        public void Add(float angle, float time, MovementPriority priority)//время отрабатывает
        {
            _movements.Add(new MovementCommand()
            {
                Angle = angle,
                Time = time,
                Priority = priority
            });
        }

        /// <summary>
        /// With no new commands this tick it returns at once, so the current command is neither
        /// written again nor aged.
        /// </summary>
        public void Update(float time)
        {
            if (_movements.Count < 1)
            {
                return;
            }

            // An equal priority never replaces the current command. A higher one does, and the
            // rest of the old command's time is lost.
            if (_currentCommand != null)
            {
                var command = GetCommand();
                if (command != null && command.Priority > _currentCommand.Priority)
                {
                    _currentCommand = command;
                }
            }

            if (_currentCommand == null)
            {
                _currentCommand = GetCommand();
            }

            ExecuteCurrentCommand(time);
            RemoveUnusedCommands();
        }

        /// <summary>
        /// The check is strictly greater, so a Time of 0 lasts one tick. A Time of 1.25 with ticks
        /// of 0.06 lasts 21 ticks that run, ending at an ExecutionTime of 1.26.
        /// </summary>
        private void ExecuteCurrentCommand(float time)
        {
            _controller.targetDirectionAngle = _currentCommand.Angle;

            _currentCommand.ExecutionTime += time;
            if (_currentCommand.ExecutionTime > _currentCommand.Time)
            _currentCommand = null;
        }

        /// <summary>
        /// Checks High first, then Mid, then takes the first command in the list, which by then can
        /// only be Low. Within a priority the earliest added command wins.
        /// </summary>
        private MovementCommand GetCommand()
        {
            command = FindHighPriority();
            if (command == null) command = FindMidPriority();
            if (command == null) command = FindLowPriority();
            return command;
        }

        private MovementCommand FindHighPriority()
        {
            for (var i = 0; i < _movements.Count; i++)
            {
                if (_movements[i].Priority == MovementPriority.High)
                {
                    return _movements[i];
                }
            }
            return null;
        }

        private MovementCommand FindMidPriority()
        {
            for (var i = 0; i < _movements.Count; i++)
            {
                if (_movements[i].Priority == MovementPriority.Mid)
                {
                    return _movements[i];
                }
            }
            return null;
        }

        private MovementCommand FindLowPriority()
        {
            if (_movements.Count > 0)
            {
                return _movements[0];
            }
            return null;
        }

        /// <summary>
        /// Every pending command is dropped, so actions must add theirs again each tick. The
        /// current command survives because it is held in its own field.
        /// </summary>
        private void RemoveUnusedCommands()
        {
            _movements.Clear();
        }

        private PlaneMovementController _controller;
        private List<MovementCommand> _movements;
        private MovementCommand _currentCommand;

        private class MovementCommand
        {
            public float Angle;
            public float Time;
            public MovementPriority Priority;
            public float ExecutionTime;
        }
        private MovementCommand command;
    }
}
