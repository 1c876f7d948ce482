/*
 * Extends the numeric spin box with letter shortcuts. Its template must contain a combo box named
 * PART_ShortKeyComboBox and a text box named PART_NumericTextBox, and OnApplyTemplate wires up
 * both. Pressing a letter in the text box searches ItemsSource for a QuickPrice or QuickNumber
 * with a matching ShortKey and copies its Value into the control. The style comes from the
 * resource keyed DoubleUpDownEx.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Control.NumericUpDown.Implementation;
using Ralrorio.Control.WatermarkTextBox.Implementation;

namespace Ralrorio.Client.Core
{
  public class DoubleUpDownEx : DoubleUpDown
  {
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
      "ItemsSource"
      , typeof (IEnumerable)
      , typeof (DoubleUpDownEx)
      , new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
      "SelectedItem"
      , typeof (object)
      , typeof (DoubleUpDownEx)
      , new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty DecimalsProperty = DependencyProperty.Register(
      "Decimals"
      , typeof (int)
      , typeof (DoubleUpDownEx)
      , new FrameworkPropertyMetadata(default(int)));

    public IEnumerable ItemsSource
    {
      get { return (IEnumerable) GetValue(ItemsSourceProperty); }
      set
      {
        // Null clears the local value instead of storing null, so a style or default value can
        // apply again. Bindings set the dependency property directly and never pass through this
        // setter.
        if (null == value)
        {
          ClearValue(ItemsSourceProperty);
          return;
        }

        SetValue(ItemsSourceProperty, value);
      }
    }

    public object SelectedItem
    {
      get { return GetValue(SelectedItemProperty); }
      set { SetValue(SelectedItemProperty, value); }
    }

    public int Decimals
    {
      get { return (int) GetValue(DecimalsProperty); }
      set { SetValue(DecimalsProperty, value); }
    }

    public event RoutedEventHandler OnApplyTemplateEvent;

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // Handlers attach to the parts of the template just applied. A missing part makes
      // GetTemplatedChild throw ArgumentException.
      GetTemplatedChild<ComboBox>("PART_ShortKeyComboBox").SelectionChanged += OnSelectionChanged;
      GetTemplatedChild<ComboBox>("PART_ShortKeyComboBox").DropDownOpened += OnDropDownOpened;
      GetTemplatedChild<ComboBox>("PART_ShortKeyComboBox").DropDownClosed += OnDropDownClosed;
      GetTemplatedChild<WatermarkTextBox>("PART_NumericTextBox").PreviewKeyDown += OnPreviewKeyDown;

      // Raised after the parts are wired, so subscribers can reach them, for example through
      // GetTextBox. The event args passed are null.
      if (null != OnApplyTemplateEvent)
        OnApplyTemplateEvent(this, null);
    }

    public TextBox GetTextBox()
    {
      return GetTemplatedChild<WatermarkTextBox>("PART_NumericTextBox");
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
    {
      // Only the A to Z keys count as shortcuts; every other key reaches the text box as usual.
      if ((keyEventArgs.Key >= Key.A && keyEventArgs.Key <= Key.Z) == false)
        return;

      var shortKey = CommonUtil.ResolveKeyInput(keyEventArgs);
      if (String.Empty != shortKey)
        ProcessShortKey(shortKey);
      // Letter keys are marked handled even when no shortcut matches, so letters never get typed
      // into the numeric box.
      keyEventArgs.Handled = true;
    }

    private void ProcessShortKey(string key)
    {
      if (null == ItemsSource)
        return;

      foreach (var item in ItemsSource)
      {
        // Items of any other type are skipped. The first QuickPrice or QuickNumber whose ShortKey
        // equals key sets Value, takes focus and ends the search.
        if (item is QuickPrice)
        {
          var quickPrice = item as QuickPrice;
          if (null == quickPrice || quickPrice.ShortKey != key)
            continue;
          base.Value = quickPrice.Value;
          Focus();
          return;
        }

        if (item is QuickNumber)
        {
          var quickNumber = item as QuickNumber;
          if (null == quickNumber || quickNumber.ShortKey != key)
            continue;
          base.Value = quickNumber.Value;
          Focus();
          return;
        }
      }
    }

    private void OnDropDownOpened(object sender, EventArgs eventArgs)
    {
      Focus();
    }

    private void OnDropDownClosed(object sender, EventArgs eventArgs)
    {
      var sourceElement = sender as ComboBox;
      if (null == sourceElement)
        return;
      // Every close leaves the combo box with no selected item and hands focus back to this
      // control.
      sourceElement.SelectedItem = null;
      Focus();
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
    {
    }

    protected TElement GetTemplatedChild<TElement>(string elementName) where TElement : DependencyObject
    {
      var child = GetTemplateChild(elementName);
      if (child == null)
      {
        var message = $"Template part '{elementName}' is missing in control '{GetType().Name}'";
        throw new ArgumentException(message, elementName);
      }
      return (TElement) child;
    }

    protected override void OnInitialized(EventArgs e)
    {
      // Bound as a dynamic resource before base initialization, so the style follows whichever
      // resource named DoubleUpDownEx is in scope.
      SetResourceReference(StyleProperty, "DoubleUpDownEx");
      base.OnInitialized(e);
    }
  }
}
