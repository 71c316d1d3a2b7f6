/*
 * Defines a class attribute that records a library's name, float version, current project and
 * optional notes. It can appear once per class, and subclasses do not inherit it.
 */
using System;
using UnityEngine;

namespace Rennelor.Library
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class LibraryInfo : System.Attribute
    {
        public string Name;
        public float Version;
        public string CurrentProject;
        public string Notes;

        public LibraryInfo(string name, float version, string currentProject, string notes = "")
        {
            Name = name;
            Version = version;
            CurrentProject = currentProject;
            Notes = notes;
        }
    }
}
