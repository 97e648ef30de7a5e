// Stand-in for Inspector Button Pro (com.cyborgAssets.inspectorButtonPro): the [ProButton] attribute
// that shows a method as a button in the editor's inspector. Here the start's `call` presses them.
using System;

namespace com.cyborgAssets.inspectorButtonPro
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ProButton : Attribute { }
}
