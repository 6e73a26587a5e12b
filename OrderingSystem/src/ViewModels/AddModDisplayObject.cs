/*
 * Groups add-mod entries under one foot area for display. The constructor replaces four known
 * English area names with localized text, wraps the add-mod collection in a CollectionViewSource,
 * and filters the resulting list view down to entries whose add-mod foot area equals filterId.
 * Every setter returns early when the value is unchanged; otherwise it raises PropertyChanging
 * before the write and PropertyChanged after it.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System.Windows;
using System;
using System.Linq.Expressions;

namespace OrderingSystem.ViewModels
{
	using System;
	using System.Data.Entity;
	using System.Data.Entity.Core.Objects;
	using System.Data.Entity.Core.Objects.DataClasses;
	using System.Data.Entity.Infrastructure;

    public class AddModDisplayObject : EntityObject
	{
		private CollectionViewSource _addModsViewSource = new CollectionViewSource();

		private bool _isExpanded;

		private string _name;

		private ListCollectionView _addModsList;

		private int _footAreaId;

        /// <summary>
        /// filterId, not footAreaId, drives the filter. The two values are stored and used
        /// separately.
        /// </summary>
        public AddModDisplayObject(int footAreaId, string name, ObservableCollection<AddModDTO> addmods, int filterId, bool isExpanded = false)
		{
			var newName = name;
			// Any name outside the four cases is kept unchanged as the display name.
			switch (name)
			{
				case "Extrinsic Posting":
					newName = TeltaTec.Resources.Strings.OrderingSystem_OrthoticAddModViewModel_FootAreaDesc_ExtrinsicPosting;
					break;

				case "Forefoot":
					newName = TeltaTec.Resources.Strings.OrderingSystem_OrthoticAddModViewModel_FootAreaDesc_Forefoot;
					break;

				case "Midfoot":
					newName = TeltaTec.Resources.Strings.OrderingSystem_OrthoticAddModViewModel_FootAreaDesc_Midfoot;
					break;

				case "Rearfoot":
					newName = TeltaTec.Resources.Strings.OrderingSystem_OrthoticAddModViewModel_FootAreaDesc_Rearfoot;
					break;
			}
			// Assigned through the property, so change notifications fire here during
			// construction, unlike the fields written directly below.
			FootAreaId = footAreaId;
			_name = newName;
			_addModsViewSource.Source = addmods;
			// The cast relies on WPF building a ListCollectionView over a list source such as an
			// ObservableCollection.
			_addModsList = (ListCollectionView)_addModsViewSource.View;
			// The predicate uses an as-cast and then reads dto.AddMod.FOOTAREA, so every item in
			// the collection is expected to be an AddModDTO with AddMod set.
			_addModsList.Filter = item =>
				{
					var dto = item as AddModDTO;
					var area = dto.AddMod.FOOTAREA;
					return area == filterId;
				};
			_isExpanded = isExpanded;
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded == value)
				{
					return;
				}

				OnPropertyChanging("IsExpanded");
				_isExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}
		public int FootAreaId
		{
			get
			{
				return _footAreaId;
			}
			set
			{
				if (_footAreaId == value)
					return;

				OnPropertyChanging("FootAreaId");
				_footAreaId = value;
				OnPropertyChanged("FootAreaId");
			}
		}
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (string.Equals(_name, value, StringComparison.Ordinal))
				{
					return;
				}

				OnPropertyChanging("Name");
				_name = value;
				OnPropertyChanged("Name");
			}
		}

		public ListCollectionView AddModsList
		{
			get
			{
				return _addModsList;
			}
			set
			{
				if (_addModsList == value)
				{
					return;
				}

				OnPropertyChanging("AddModsList");
				_addModsList = value;
				OnPropertyChanged("AddModsList");
			}
		}

		/// <summary>
		/// Replacing the source here leaves AddModsList holding the view built in the constructor.
		/// </summary>
		public CollectionViewSource AddModsViewSource
		{
			get
			{
				return _addModsViewSource;
			}
			set
			{
				if (_addModsViewSource == value)
				{
					return;
				}

				OnPropertyChanging("AddModsViewSource");
				_addModsViewSource = value;
				OnPropertyChanged("AddModsViewSource");
			}
		}
    }
}
