/*
 * Holds one game-log entry recording a specialist's outcome on a task, together with the names,
 * sprites and text shown for it. Entries are built either field by field or from a live specialist
 * and task, and Refresh copies a later outcome onto an existing entry.
 */
using UnityEngine;

namespace Game
{
    public class LoggedTask
    {
        public int specialistId;
        public string workerName;
        public Sprite specialistSprite;
        public int taskId;
        public string taskName;
        public Sprite jobSprite;
        public JobType jobType;
        public TaskResultType result;
        public string description;
        public string requirementSpecialist;
        /// <summary>
        /// order starts at -1, and neither order nor dirty is assigned anywhere in this class.
        /// </summary>
        public bool dirty = false;
        public int order = -1;
        public LoggedTask()
        {
            
        }
        
        public LoggedTask(int specialistId, string workerName, Sprite specialistSprite, int taskId, string taskName, Sprite jobSprite, TaskResultType result, string description,string requirementSpecialist, JobType jobType)
        {
            this.specialistId = specialistId;
            this.workerName = workerName;
            this.taskId = taskId;
            this.result = result;
            this.taskName = taskName;
            this.specialistSprite = specialistSprite;
            this.jobSprite = jobSprite;
            this.description = description;
            this.requirementSpecialist = requirementSpecialist;
            this.jobType = jobType;
        }
        
        /// <summary>
        /// On success, stores the specialist's finished sprite and the task's success text; any
        /// other result stores the plain sprite and the requirement description.
        /// </summary>
        public LoggedTask(SpecialistController specialist, GameTask task, TaskResultType taskResultType)
        {
            specialistId = specialist.Id;
            workerName = specialist.SpecialistName;
            specialistSprite = taskResultType == TaskResultType.Success ? specialist.SpecialistSpriteFinished : specialist.SpecialistSprite;
            taskId = task.Id;
            taskName = task.GetTaskInfo().Name;
            jobSprite = task.GetTaskInfo().TaskSprite;
            result = taskResultType;
            if (result == TaskResultType.Success)
            {
                description = task.GetTaskInfo().TextSuccess;
            }
            else
            { 
                description = task.GetTaskInfo().RequirementDescription;
            }
            requirementSpecialist = task.GetTaskInfo().Skill;
            jobType = task.GetTaskInfo().JobType;
        }
        /// <summary>
        /// Copies only the outcome fields, so the entry keeps its ids, names, job data and order
        /// while showing the new result.
        /// </summary>
        public void Refresh(LoggedTask loggedTask)
        {
            result = loggedTask.result;
            specialistSprite = loggedTask.specialistSprite;
            description = loggedTask.description;
        }
    }
}
