/*
 * Three energy badge choices: include, exclude, or only.
 */
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public enum EnergyBadgeOption { Include, Exclude, Only }
}
