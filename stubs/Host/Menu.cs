// Stand-in of the host's menu library: screens built from theme files, their elements, keyboard and
// mouse navigation, and a listing of what a screen shows in place of drawing it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VocaluxeLib.PartyModes;

namespace VocaluxeLib.Menu
{
    /// <summary>What the host loop calls on every screen.</summary>
    public interface IMenu
    {
        void OnShow();
        bool HandleInput(SKeyEvent keyEvent);
        bool HandleMouse(SMouseEvent mouseEvent);
        bool UpdateGame();
        /// <summary>The screen's name, then one line for each thing it shows.</summary>
        List<string> Describe();
    }

    public abstract class CMenuElement
    {
        public string Name;
        public bool Visible = true;
        public bool Selected;
        public SRectF Rect;
        public SColorF Color = new SColorF(1f, 1f, 1f, 1f);

        public abstract string Describe();

        protected string _At => string.Format(CultureInfo.InvariantCulture, " at {0} {1} {2}x{3}", Rect.X, Rect.Y, Rect.W, Rect.H);

        public CMenuElement Copy()
        {
            var copy = (CMenuElement)MemberwiseClone();
            copy.Selected = false;
            return copy;
        }
    }

    public class CStatic : CMenuElement
    {
        public string Texture;
        public EAspect Aspect;

        /// <summary>The space the static may fill; it is drawn over all of it.</summary>
        public SRectF MaxRect
        {
            get => Rect;
            set => Rect = value;
        }

        public override string Describe() => string.Format(CultureInfo.InvariantCulture, "static {0} {1} alpha {2:0.00}", Name, Texture ?? "-", Color.A) + _At;
    }

    public class CFont
    {
        public float Height;
    }

    public class CText : CMenuElement
    {
        public string Text = string.Empty;
        public CFont Font = new CFont();

        public float X { get => Rect.X; set => Rect.X = value; }
        public float Y { get => Rect.Y; set => Rect.Y = value; }
        public float W { get => Rect.W; set => Rect.W = value; }
        public float H { get => Rect.H; set => Rect.H = value; }

        public override string Describe() => string.Format(CultureInfo.InvariantCulture, "text {0} \"{1}\" alpha {2:0.00}", Name, Text, Color.A);
    }

    public class CButton : CMenuElement
    {
        public string Text = string.Empty;

        public override string Describe() => (Selected ? "> " : "") + "button " + Name + " \"" + Text + "\"" + _At;
    }

    public class CSelectSlide : CMenuElement
    {
        private readonly List<string> _Values = new List<string>();
        private int _Selection = -1;

        public int NumValues => _Values.Count;

        /// <summary>The index of the shown value, kept inside the values; -1 while there is none.</summary>
        public int Selection
        {
            get => _Selection;
            set => _Selection = Math.Max(Math.Min(value, _Values.Count - 1), _Values.Count > 0 ? 0 : -1);
        }

        public string SelectedValue
        {
            get => _Selection >= 0 ? _Values[_Selection] : null;
            set => Selection = _Values.IndexOf(value);
        }

        public void Clear()
        {
            _Values.Clear();
            _Selection = -1;
        }

        public void AddValue(string value)
        {
            _Values.Add(value);
            if (_Selection < 0)
                _Selection = 0;
        }

        public override string Describe() => (Selected ? "> " : "") + "slide " + Name + " < " + SelectedValue + " > (" + (_Selection + 1) + "/" + NumValues + ")" + _At;
    }

    public class CParticleEffect : CMenuElement
    {
        public override string Describe() => "particles " + Name + _At;
    }

    /// <summary>
    /// A screen: Init names its theme elements, LoadTheme makes them from the screen's theme file. Up, Down and
    /// Tab move the selection over the visible buttons and select slides, and so do Left and Right off a slide;
    /// Left and Right change a selected slide; the mouse selects what is under it and a click on a slide's left
    /// or right half changes it.
    /// </summary>
    public abstract class CMenu : IMenu
    {
        protected abstract int _ScreenVersion { get; }

        protected string[] _ThemeStatics = new string[0];
        protected string[] _ThemeTexts = new string[0];
        protected string[] _ThemeButtons = new string[0];
        protected string[] _ThemeSelectSlides = new string[0];
        protected string[] _ThemeParticleEffects = new string[0];

        protected readonly Dictionary<string, CStatic> _Statics = new Dictionary<string, CStatic>();
        protected readonly Dictionary<string, CText> _Texts = new Dictionary<string, CText>();
        protected readonly Dictionary<string, CButton> _Buttons = new Dictionary<string, CButton>();
        protected readonly Dictionary<string, CSelectSlide> _SelectSlides = new Dictionary<string, CSelectSlide>();
        protected readonly Dictionary<string, CParticleEffect> _ParticleEffects = new Dictionary<string, CParticleEffect>();

        private readonly List<CMenuElement> _Elements = new List<CMenuElement>();
        private readonly List<CMenuElement> _Selectable = new List<CMenuElement>();

        public virtual void Init() { }

        public virtual void LoadTheme(string xmlPath)
        {
            var root = XDocument.Load(xmlPath).Root;
            if ((int?)root.Attribute("Version") != _ScreenVersion)
                throw new InvalidDataException(xmlPath + ": the theme's version is not the screen's version " + _ScreenVersion);
            var partyModeId = (this as CMenuParty)?.PartyModeId ?? -1;
            T Load<T>(string name, Dictionary<string, T> elements) where T : CMenuElement, new()
            {
                var kind = typeof(T).Name.Substring(1);
                var xml = root.Elements(kind).FirstOrDefault(e => (string)e.Attribute("Name") == name)
                          ?? throw new InvalidDataException(xmlPath + ": no " + kind + " named " + name);
                float Get(string attribute) => float.Parse((string)xml.Attribute(attribute) ?? "0", CultureInfo.InvariantCulture);
                var color = ((string)xml.Attribute("Color") ?? "1 1 1 1").Split(' ').Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray();
                var text = CBase.Language.Translate((string)xml.Attribute("Text") ?? string.Empty, partyModeId);
                var element = new T { Name = name, Rect = new SRectF(Get("X"), Get("Y"), Get("W"), Get("H"), Get("Z")), Color = new SColorF(color[0], color[1], color[2], color[3]) };
                if (element is CStatic staticElement)
                    staticElement.Texture = (string)xml.Attribute("Texture");
                if (element is CText textElement)
                {
                    textElement.Text = text;
                    textElement.Font.Height = textElement.H;
                }
                if (element is CButton button)
                    button.Text = text;
                elements[name] = element;
                _Elements.Add(element);
                return element;
            }
            foreach (var name in _ThemeStatics)
                Load(name, _Statics);
            foreach (var name in _ThemeTexts)
                Load(name, _Texts);
            foreach (var name in _ThemeSelectSlides)
                _Selectable.Add(Load(name, _SelectSlides));
            foreach (var name in _ThemeButtons)
                _Selectable.Add(Load(name, _Buttons));
            foreach (var name in _ThemeParticleEffects)
                Load(name, _ParticleEffects);
        }

        public static CStatic GetNewStatic(CStatic template) => (CStatic)template.Copy();

        public static CText GetNewText(CText template)
        {
            var text = (CText)template.Copy();
            text.Font = new CFont { Height = template.Font.Height };
            return text;
        }

        protected void _AddStatic(CStatic staticElement) => _Elements.Add(staticElement);
        protected void _AddText(CText text) => _Elements.Add(text);

        protected void _SelectElement(CMenuElement element)
        {
            foreach (var selectable in _Selectable)
                selectable.Selected = selectable == element;
        }

        private CMenuElement _GetSelection() => _Selectable.FirstOrDefault(element => element.Selected && element.Visible);

        protected bool _IsMouseOverCurSelection(SMouseEvent mouseEvent)
        {
            var selection = _GetSelection();
            return selection != null && CHelper.IsInBounds(selection.Rect, mouseEvent);
        }

        private void _MoveSelection(int step)
        {
            var visible = _Selectable.Where(element => element.Visible).ToList();
            if (visible.Count == 0)
                return;
            var index = visible.IndexOf(_GetSelection());
            _SelectElement(visible[index < 0 ? 0 : (index + step + visible.Count) % visible.Count]);
        }

        public virtual void OnShow()
        {
            if (_GetSelection() == null)
                _MoveSelection(1);
        }

        public virtual bool UpdateGame() => true;

        public virtual bool HandleInput(SKeyEvent keyEvent)
        {
            if (keyEvent.KeyPressed)
                return false;
            var slide = _GetSelection() as CSelectSlide;
            switch (keyEvent.Key)
            {
                case Keys.Left when slide != null:
                    slide.Selection--;
                    break;
                case Keys.Right when slide != null:
                    slide.Selection++;
                    break;
                case Keys.Up:
                case Keys.Left:
                    _MoveSelection(-1);
                    break;
                case Keys.Down:
                case Keys.Right:
                case Keys.Tab:
                    _MoveSelection(1);
                    break;
                default:
                    return false;
            }
            return true;
        }

        public virtual bool HandleMouse(SMouseEvent mouseEvent)
        {
            var over = _Selectable.LastOrDefault(element => element.Visible && CHelper.IsInBounds(element.Rect, mouseEvent));
            if (over == null)
                return false;
            _SelectElement(over);
            if (mouseEvent.LB && over is CSelectSlide slide)
                slide.Selection += mouseEvent.X < slide.Rect.X + slide.Rect.W / 2 ? -1 : 1;
            return true;
        }

        public virtual List<string> Describe()
        {
            var lines = new List<string> { GetType().Name };
            lines.AddRange(_Elements.Where(element => element.Visible).Select(element => "  " + element.Describe()));
            return lines;
        }
    }

    /// <summary>A screen of a party mode; the loader assigns the mode before Init.</summary>
    public abstract class CMenuParty : CMenu
    {
        protected CPartyMode _PartyMode;

        public int PartyModeId { get; private set; } = -1;

        public void AssignPartyMode(CPartyMode partyMode)
        {
            _PartyMode = partyMode;
            PartyModeId = partyMode.ID;
        }
    }
}
