using System.Collections.Generic;
using System.Security;
using NorleRia.Utilities;

public partial class FlowManager
{
    /// <summary>
    /// An action of the flow file: the view it leads to and how. Read from an action element,
    /// e.g. &lt;action key="GO_TO_SETTINGS" view="SETTINGS" popup="true" overlay="true"/&gt;, whose
    /// parameter children are handed to the views.
    /// </summary>
    public class ActionNode
    {
        #region Constructors

        public ActionNode(SecurityElement element)
        {
            Key = element.Attribute("key");
            View = element.Attribute("view");
            Popup = element.TryParseAttribute("popup", bool.Parse, false);
            Overlay = element.TryParseAttribute("overlay", bool.Parse, false);
            Loading = element.TryParseAttribute("loading", bool.Parse, false);
            Reposition = element.TryParseAttribute("reposition", bool.Parse, true);
            Reload = element.TryParseAttribute("reload", bool.Parse, false);
            Queue = element.TryParseAttribute("queue", bool.Parse, false);
            UnstackAllPopup = element.TryParseAttribute("unstackAllPopup", bool.Parse, false);
            UnstackPreviousPopup = element.TryParseAttribute("unstackPreviousPopup", bool.Parse, false);
            Parameters = ReadParameters(element);
        }

        public ActionNode(string key, string view, bool popup, bool overlay, bool loading, bool reposition, bool reload, bool queue, bool unstackAllPopup, bool unstackPreviousPopup)
        {
            Key = key;
            View = view;
            Popup = popup;
            Overlay = overlay;
            Loading = loading;
            Reposition = reposition;
            Reload = reload;
            Queue = queue;
            UnstackAllPopup = unstackAllPopup;
            UnstackPreviousPopup = unstackPreviousPopup;
            Parameters = new Dictionary<string, object>();
        }

        #endregion

        #region Properties

        public string Key { get; private set; }

        /// <summary>
        /// The key of the view to show; null closes the top view.
        /// </summary>
        public string View { get; private set; }

        public bool Popup { get; private set; }

        public bool Overlay { get; private set; }

        /// <summary>
        /// Whether the loading screen hides the change.
        /// </summary>
        public bool Loading { get; private set; }

        public bool Reposition { get; private set; }

        public bool Reload { get; private set; }

        /// <summary>
        /// Whether the action waits when the flow is busy instead of being dropped.
        /// </summary>
        public bool Queue { get; private set; }

        public bool UnstackAllPopup { get; private set; }

        public bool UnstackPreviousPopup { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        #endregion
    }

    /// <summary>
    /// A view of the flow file: its scene, its actions and its parameters. A view element with a
    /// base attribute starts from the named view and adds or replaces what it declares.
    /// </summary>
    public class ViewNode
    {
        #region Fields

        private readonly Dictionary<string, ActionNode> m_Actions = new Dictionary<string, ActionNode>();

        #endregion

        #region Constructors

        public ViewNode(SecurityElement element, ViewNode baseNode = null)
        {
            Key = element.Attribute("key");
            Name = element.Attribute("name") ?? (baseNode != null ? baseNode.Name : Key);
            ClearActionQueue = element.TryParseAttribute("clearActionQueue", bool.Parse, baseNode != null && baseNode.ClearActionQueue);
            ExitsOnBack = element.TryParseAttribute("exitsOnBack", bool.Parse, baseNode != null && baseNode.ExitsOnBack);
            DefaultAction = element.Attribute("defaultAction") ?? (baseNode != null ? baseNode.DefaultAction : null);
            OverlayOffset = element.Attribute("overlayOffset") != null ? float.Parse(element.Attribute("overlayOffset")) : (baseNode != null ? baseNode.OverlayOffset : null);
            Parameters = baseNode != null ? new Dictionary<string, object>(baseNode.Parameters) : new Dictionary<string, object>();

            if (baseNode != null)
            {
                foreach (KeyValuePair<string, ActionNode> action in baseNode.m_Actions)
                {
                    m_Actions[action.Key] = action.Value;
                }
            }

            foreach (SecurityElement actionElement in element.GetElementsByTagName("action"))
            {
                ActionNode action = new ActionNode(actionElement);
                m_Actions[action.Key] = action;
            }

            foreach (KeyValuePair<string, object> parameter in ReadParameters(element))
            {
                Parameters[parameter.Key] = parameter.Value;
            }
        }

        #endregion

        #region Properties

        public string Key { get; private set; }

        /// <summary>
        /// The name of the view's scene and of its GameObject.
        /// </summary>
        public string Name { get; private set; }

        public bool ClearActionQueue { get; private set; }

        public bool ExitsOnBack { get; private set; }

        public string DefaultAction { get; private set; }

        public float? OverlayOffset { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// The view's action with the key, or null.
        /// </summary>
        public ActionNode GetAction(string actionKey)
        {
            ActionNode action;
            return m_Actions.TryGetValue(actionKey, out action) ? action : null;
        }

        #endregion
    }

    /// <summary>
    /// Reads the parameter children of an element: &lt;parameter key="K" type="int"&gt;3&lt;/parameter&gt;.
    /// </summary>
    private static Dictionary<string, object> ReadParameters(SecurityElement element)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        foreach (SecurityElement parameter in element.GetElementsByTagName("parameter"))
        {
            parameters[parameter.Attribute("key")] = GetParameterValue(parameter);
        }
        return parameters;
    }
}
