using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;
using OrderingSystem.ViewModels;
using OrderingSystem.Views;
using Xunit;

namespace Enterprise.Tests.OrderingSystemTests
{
    public class ScreenResourcesTests
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        /// <summary>The WPF resources compiled into OrderingSystem.dll, by their (lower-case) part names.</summary>
        static Dictionary<string, byte[]> ReadWpfResources()
        {
            var parts = new Dictionary<string, byte[]>();
            using (var stream = typeof(OrderingSystem.Models.ProductFilter).Assembly.GetManifestResourceStream("OrderingSystem.g.resources"))
            using (var reader = new ResourceReader(stream))
                foreach (DictionaryEntry entry in reader)
                {
                    var bytes = new MemoryStream();
                    ((Stream)entry.Value).CopyTo(bytes);
                    parts[(string)entry.Key] = bytes.ToArray();
                }
            return parts;
        }

        /// <summary>A DataTemplate's DataType and the view inside it are stored as two type records in a row.</summary>
        static void AssertTemplate(string baml, string viewModel, string view)
        {
            var at = baml.IndexOf("OrderingSystem.ViewModels." + viewModel, StringComparison.Ordinal);
            Assert.True(at >= 0, viewModel + " has no template");
            at += "OrderingSystem.ViewModels.".Length + viewModel.Length;
            var next = baml.IndexOf("OrderingSystem.Views." + view, at, StringComparison.Ordinal);
            Assert.True(next > 0 && next - at < 32, viewModel + " is not shown by " + view);
        }

        [Fact]
        public void ScreensFindTheirImagesStyleAndViews()
        {
            var parts = ReadWpfResources();

            // pack://application:,,,/OrderingSystem;component/Images/... (a new order without a scan, the
            // orthotic and add-on pages, the order category) and the dictionary GridViewSort looks for.
            foreach (var name in new[] { "images/maskfeet_left.jpg", "images/maskfeet_right.jpg", "images/defaultaddmod.png", "images/orthotic.png" })
                Assert.True(parts.ContainsKey(name), name);
            var style = Latin1.GetString(parts["orderingsystemstyle.baml"]);
            Assert.Contains("HeaderTemplateArrowUp", style);
            Assert.Contains("HeaderTemplateArrowDown", style);

            // What OrderingSystemViewModel<T> shows as CurrentView for TCS's order list, new order and clinic console.
            var host = Latin1.GetString(parts["src/views/orderingsystemview.baml"]);
            AssertTemplate(host, nameof(OrderListViewModel), nameof(OrderListView));
            AssertTemplate(host, nameof(NewOrderPatientInfoViewModel), nameof(NewOrderPatientInfoView));
            AssertTemplate(host, nameof(ClinicConsoleViewModel), nameof(ClinicConsole));

            // The steps that NewOrderViewModel.CreateWizards puts in the dialog, as its CurrentView.
            var wizard = Latin1.GetString(parts["src/views/neworderview.baml"]);
            AssertTemplate(wizard, nameof(ProductListViewModel), nameof(ProductListView));
            AssertTemplate(wizard, nameof(OrthoticViewModel), nameof(OrthoticView));
            AssertTemplate(wizard, nameof(OrthoticAddModViewModel), nameof(OrthoticAddMod));
            AssertTemplate(wizard, nameof(OrthoticInstructionsViewModel), nameof(OrthoticInstructionsView));
            AssertTemplate(wizard, nameof(FootwearViewModel), nameof(FootwearView));
            AssertTemplate(wizard, nameof(TorsaliaViewModel), nameof(TorsaliaOrderView));
            AssertTemplate(wizard, nameof(OtherProductListViewModel), nameof(OtherProductListView));
        }
    }
}
