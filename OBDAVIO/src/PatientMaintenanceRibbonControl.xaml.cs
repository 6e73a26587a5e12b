/*
 * Provides the ribbon buttons of the patient maintenance window. Each click handler finds the
 * hosting window and acts only when it is a PatientMaintenance; otherwise the click does nothing.
 * Patient buttons call the window's patient control or Functions.PatientFunctions and close the
 * window only on success. Scan and order buttons pass the action to the window's scans list and
 * orders list controls, which act on their own selected row.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
	/// <summary>
	/// Interaction logic for PatientMaintenanceRibbonControl.xaml
	/// </summary>
	public partial class PatientMaintenanceRibbonControl : UserControl
	{
		public PatientMaintenanceRibbonControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Delete starts enabled and is turned off when the hosted patient's PatientId is null or
		/// empty, because there is no stored id to delete.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			this.btnDeletePatient.IsEnabled = true;

			// Window.GetWindow walks up from the parent element to the containing window; the same
			// lookup and type check open every handler below.
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				var p = ((Model.PatientInfo)myPatientMaintenance.myPatientMaintenanceControl.objPatient);
				if (String.IsNullOrEmpty(p.PatientId))
				{
					this.btnDeletePatient.IsEnabled = false;
				}
			}
		}

		private void btnDeletePatient_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				// The window stays open when Delete returns false, so the user can still see the
				// patient.
				if (Functions.PatientFunctions.Delete(((Model.PatientInfo)myPatientMaintenance.myPatientMaintenanceControl.objPatient).PatientId))
				{
					myPatientMaintenance.Close();
				}
			}
		}

		private void btnCancelPatient_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				myPatientMaintenance.Close();
			}
		}

		private void btnSavePatient_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				string patientId = "";
				// The returned id is not used here; the window closes only when SavePatient
				// reports success.
				if (myPatientMaintenance.myPatientMaintenanceControl.SavePatient(out patientId))
				{
					myPatientMaintenance.Close();
				}
			}
		}

		private void btnScan_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if ((window != null) && (window.GetType() == typeof(PatientMaintenance)))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				string patientId = "";
				// Saving comes first so that DoNewScan receives the id that SavePatient returns;
				// an unsaved patient would have no id to scan against.
				if (myPatientMaintenance.myPatientMaintenanceControl.SavePatient(out patientId))
				{
					myPatientMaintenance.Close();
					MyApp.AppMainWindow.ribbon.DoNewScan(patientId);
				}
			}
		}

		private void btnOpenScan_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				// OpenScan and DeleteScan use whatever row is selected in the scans list, so this
				// ribbon holds no selection of its own.
				myPatientMaintenance.myPatientScansListControl.OpenScan();
			}
		}

		private void btnDeleteScan_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				myPatientMaintenance.myPatientScansListControl.DeleteScan();
			}
		}

		private void btnOpenOrder_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				myPatientMaintenance.myPatientOrdersListControl.OpenOrder();
			}
		}

		private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(Parent);
			if (window.GetType() == typeof(PatientMaintenance))
			{
				var myPatientMaintenance = (PatientMaintenance)window;
				myPatientMaintenance.myPatientOrdersListControl.DeleteOrder();
			}
		}
	}
}
