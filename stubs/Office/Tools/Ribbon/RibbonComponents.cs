// Stand-in for the VSTO runtime (not rebuilt): the ribbon components of Microsoft.Office.Tools.Ribbon (in VSTO
// interfaces; here plain classes): RibbonComponent, RibbonControl, RibbonButton, RibbonLabel, RibbonGallery,
// RibbonDropDownItem, RibbonGroup, RibbonTab with its RibbonControlId. Changed tells the host that something it shows has changed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Microsoft.Office.Tools.Ribbon
{
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }

        public object Tag { get; set; }

        /// <summary>For the host: raised when a property it shows (label, visibility, state, items) changes.</summary>
        public event EventHandler Changed;

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        protected void Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            OnChanged();
        }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        private string _label;
        private bool _visible = true;
        private bool _enabled = true;
        private string _screenTip;

        public string Label { get => _label; set => Set(ref _label, value); }

        public bool Visible { get => _visible; set => Set(ref _visible, value); }

        public bool Enabled { get => _enabled; set => Set(ref _enabled, value); }

        public string ScreenTip { get => _screenTip; set => Set(ref _screenTip, value); }
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        /// <summary>For the host: raises Click, as a user's click would (nothing happens while hidden or disabled).</summary>
        public void PerformClick()
        {
            if (!Visible || !Enabled) return;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonLabel : RibbonControl
    {
    }

    public class RibbonDropDownItem : RibbonComponent
    {
        private string _label;

        public string Label { get => _label; set => Set(ref _label, value); }
    }

    public class RibbonGallery : RibbonControl
    {
        public RibbonGallery()
        {
            Items = new NotifyingList<RibbonDropDownItem>(OnChanged);
        }

        /// <summary>The gallery's items; adding, removing or clearing raises Changed.</summary>
        public IList<RibbonDropDownItem> Items { get; }

        public RibbonDropDownItem SelectedItem { get; set; }

        /// <summary>Raised when the gallery is opened, before its items are shown.</summary>
        public event RibbonControlEventHandler ItemsLoading;

        /// <summary>Raised when the user chooses an item (SelectedItem is that item).</summary>
        public event RibbonControlEventHandler Click;

        /// <summary>For the host: the gallery is being opened.</summary>
        public void PerformItemsLoading()
        {
            if (!Visible || !Enabled) return;
            ItemsLoading?.Invoke(this, new RibbonControlEventArgs(this));
        }

        /// <summary>For the host: the user chose <paramref name="item"/>: sets SelectedItem, then raises Click.</summary>
        public void PerformClick(RibbonDropDownItem item)
        {
            if (!Visible || !Enabled) return;
            SelectedItem = item;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonGroup : RibbonComponent
    {
        private string _label;

        public RibbonGroup()
        {
            Items = new NotifyingList<RibbonControl>(OnChanged);
        }

        public string Label { get => _label; set => Set(ref _label, value); }

        public IList<RibbonControl> Items { get; }
    }

    public class RibbonTab : RibbonComponent
    {
        private string _label;

        public RibbonTab()
        {
            Groups = new NotifyingList<RibbonGroup>(OnChanged);
        }

        public string Label { get => _label; set => Set(ref _label, value); }

        public RibbonControlId ControlId { get; } = new RibbonControlId();

        public IList<RibbonGroup> Groups { get; }
    }

    public enum RibbonControlIdType
    {
        Custom,
        Office
    }

    /// <summary>A tab's id: an Office tab's id ("TabAddIns", Word's Add-ins tab) or a custom one.</summary>
    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }

        public string OfficeId { get; set; }
    }

    /// <summary>A list that reports every change of its contents.</summary>
    internal sealed class NotifyingList<T> : Collection<T>
    {
        private readonly Action _changed;

        public NotifyingList(Action changed)
        {
            _changed = changed;
        }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _changed(); }

        protected override void SetItem(int index, T item) { base.SetItem(index, item); _changed(); }

        protected override void RemoveItem(int index) { base.RemoveItem(index); _changed(); }

        protected override void ClearItems() { base.ClearItems(); _changed(); }
    }
}
