using System;

namespace DorlaRia
{
    /// <summary>
    ///   By using this attribute you may expose methods to the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExposeMethodInEditorAttribute : Attribute
    {
        /// <summary>
        ///   If set to <c>true</c>, method may only be enabled while playing game.
        /// </summary>
        public bool PlayModeOnly;

        /// <summary>
        ///   The name of the method.
        /// </summary>
        public string Name;

        /// <summary>
        /// With no arguments the method is exposed only while playing, and the editor falls back to
        /// its own label because Name stays null.
        /// </summary>
        public ExposeMethodInEditorAttribute()
        {
            this.PlayModeOnly = true;
            this.Name = null;
        }

        /// <summary>
        /// Because of the optional argument, a bare [ExposeMethodInEditor] resolves to the
        /// parameterless constructor, not to this one.
        /// </summary>
        public ExposeMethodInEditorAttribute(bool playModeOnly = true)
        {
            this.PlayModeOnly = playModeOnly;
            this.Name = null;
        }

        /// <summary>
        /// A custom label keeps the play-mode-only default of true.
        /// </summary>
        public ExposeMethodInEditorAttribute(string name)
        {
            this.PlayModeOnly = true;
            this.Name = name;
        }

        public ExposeMethodInEditorAttribute(string name, bool playModeOnly)
        {
            this.PlayModeOnly = playModeOnly;
            this.Name = name;
        }
    }
}
