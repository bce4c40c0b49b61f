/*
 * Stand-in of the host game's entity system: a project holds subsystems and entities, an entity
 * holds components; lookups by type match subclasses too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TemplatesDatabase;

namespace GameEntitySystem
{
    public class Project
    {
        public readonly List<Subsystem> Subsystems = new List<Subsystem>();

        public readonly List<Entity> Entities = new List<Entity>();

        public Project(params Subsystem[] subsystems)
        {
            foreach (Subsystem subsystem in subsystems)
            {
                subsystem.Project = this;
                Subsystems.Add(subsystem);
            }
        }

        public T FindSubsystem<T>(bool throwOnError) where T : class
        {
            return Find<T>(Subsystems, throwOnError);
        }

        internal static T Find<T>(IEnumerable<object> items, bool throwOnError) where T : class
        {
            T found = items.OfType<T>().FirstOrDefault();
            if (found == null && throwOnError)
            {
                throw new InvalidOperationException($"{typeof(T).Name} not found.");
            }
            return found;
        }
    }

    public class Entity
    {
        public readonly List<Component> Components = new List<Component>();

        /// <summary>
        /// Here an entity is built straight from component instances and joins the project as soon
        /// as it is made. In the host, an entity comes from a template and joins the project only
        /// when it is added.
        /// </summary>
        public Entity(Project project, params Component[] components)
        {
            Project = project;
            project.Entities.Add(this);
            foreach (Component component in components)
            {
                component.Entity = this;
                Components.Add(component);
            }
        }

        public Project Project { get; }

        public T FindComponent<T>() where T : class
        {
            return FindComponent<T>(false);
        }

        public T FindComponent<T>(bool throwOnError) where T : class
        {
            return Project.Find<T>(Components, throwOnError);
        }
    }

    public class Component
    {
        public Entity Entity { get; internal set; }

        public Project Project => Entity.Project;

        public virtual void Load(ValuesDictionary valuesDictionary, IdToEntityMap idToEntityMap)
        {
        }
    }

    public class Subsystem
    {
        public Project Project { get; internal set; }

        public virtual void Load(ValuesDictionary valuesDictionary)
        {
        }
    }

    public class IdToEntityMap
    {
    }
}
