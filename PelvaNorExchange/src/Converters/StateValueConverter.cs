/*
 * Maps a ResultState to a brush for WPF bindings: green for unknown or synced, red for the three
 * mismatch states, and no brush for zero time or for any value that is not a ResultState.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.Converters;

public class StateValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ResultState)
            return null;

        switch ((ResultState)value)
        {
            case ResultState.Unknown:
            case ResultState.Synced:
                return new SolidColorBrush(Colors.DarkGreen);

            case ResultState.TimeDiffers:
            case ResultState.BibNotOnOtherSide:
            case ResultState.MultipleResultsSameBib:
                return new SolidColorBrush(Colors.DarkRed);
            
            case ResultState.ZeroTime:
                return null;
            
            default:
                // A ResultState value outside the listed cases throws instead of falling back to a
                // colour.
                throw new ArgumentOutOfRangeException();
        }
    }

    public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
