/*
 * Registers the control's bindable values (two count strings, a filter string, a selected index
 * and a scan list), each with its own default, and holds a loaded flag shared across instances
 * plus a small user record type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CyreRel;

namespace ScansTable
{
    public partial class MainScansTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so a single value is shared by every instance of the control in the process; it
        /// starts false.
        /// </summary>
        public static bool loaded = false;

        public static readonly DependencyProperty SortedCountProperty =
             DependencyProperty.Register("SortedCount", typeof(string), typeof(MainScansTable),
             new PropertyMetadata("SortedCount User"));

        public static readonly DependencyProperty TotalCountProperty =
             DependencyProperty.Register("TotalCount", typeof(string), typeof(MainScansTable),
             new PropertyMetadata("TotalCount User"));

        public static readonly DependencyProperty WhatProperty =
             DependencyProperty.Register("What", typeof(string), typeof(MainScansTable),
             new PropertyMetadata("All"));

        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(int), typeof(MainScansTable),
            new PropertyMetadata(0));

        /// <summary>
        /// The metadata supplies no default, so the value stays null until a list is assigned.
        /// </summary>
        public static readonly DependencyProperty scansProperty =
            DependencyProperty.Register("scans", typeof(List<NewScan>), typeof(MainScansTable),
            new PropertyMetadata());

        public class User
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public DateTime Birthday { get; set; }
            public string ImageUrl { get; set; }
        }

    }
}
