/*
 * Defines the colour sets the main window can switch between as named themes. A nested immutable
 * record holds one Avalonia ThemeVariant plus one Color per UI role, and three static factories
 * each return a fully populated palette. Every factory builds a new record on each call, parsing
 * hex strings through the private Parse helper, so no palette is cached or shared between calls.
 * Because it is a positional record, palettes compare by value: two DarkAmber() results are equal
 * even though they are separate instances. Adding a role means adding a constructor parameter and
 * a value in every factory, since each factory passes all of them.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;

namespace ZendaRex.Desktop.Views
{
    public partial class MainWindow : Window
    {
        private sealed partial record ThemePalette(
            ThemeVariant ThemeVariant,
            Color Shell,
            Color Workspace,
            Color Panel,
            Color PanelElevated,
            Color Header,
            Color Toolbar,
            Color Status,
            Color Border,
            Color Divider,
            Color Text,
            Color Heading,
            Color Muted,
            Color TopText,
            Color Card,
            Color CardSelected,
            Color CardHover,
            Color PreviewFrame,
            Color PreviewBorder,
            Color PreviewPage,
            Color Button,
            Color ButtonHover,
            Color ButtonPressed,
            Color ButtonBorder,
            Color ButtonText,
            Color PrimaryButton,
            Color PrimaryButtonHover,
            Color PrimaryButtonPressed,
            Color PrimaryButtonText,
            Color Accent,
            Color AccentSoft,
            Color Danger,
            Color DangerSoft,
            Color DangerBorder,
            Color LocalStatus,
            Color LocalStatusBorder,
            Color LocalStatusText,
            Color Badge,
            Color BadgeText,
            Color ThumbnailShell,
            Color ThumbnailBorder,
            Color ThumbnailText)
        {
            /// <summary>
            /// Builds a palette on ThemeVariant.Dark. Accent, PrimaryButton and LocalStatus all use
            /// the same hex value, and PrimaryButtonText and LocalStatusText share another, so the
            /// primary button and the local status indicator take the accent colour. Changing the
            /// accent therefore means editing all three entries. PreviewPage and the last five
            /// roles, Badge through ThumbnailText, carry the same values in all three factories, so
            /// those elements look the same whichever palette is chosen.
            /// </summary>
            public static ThemePalette DarkAmber() => new(
                ThemeVariant.Dark,
                Shell: Parse("#141721"),
                Workspace: Parse("#111318"),
                Panel: Parse("#171A1F"),
                PanelElevated: Parse("#1B1F27"),
                Header: Parse("#23283A"),
                Toolbar: Parse("#262B42"),
                Status: Parse("#202532"),
                Border: Parse("#343A4E"),
                Divider: Parse("#47506B"),
                Text: Parse("#F1ECE2"),
                Heading: Parse("#FFF2DA"),
                Muted: Parse("#C1B9AC"),
                TopText: Parse("#E9E0D2"),
                Card: Parse("#161921"),
                CardSelected: Parse("#28213D"),
                CardHover: Parse("#1F2433"),
                PreviewFrame: Parse("#22253A"),
                PreviewBorder: Parse("#4B516E"),
                PreviewPage: Parse("#FFFFFF"),
                Button: Parse("#29304E"),
                ButtonHover: Parse("#333B60"),
                ButtonPressed: Parse("#202746"),
                ButtonBorder: Parse("#404B78"),
                ButtonText: Parse("#F1ECE2"),
                PrimaryButton: Parse("#F3AC47"),
                PrimaryButtonHover: Parse("#FFC36A"),
                PrimaryButtonPressed: Parse("#D98F25"),
                PrimaryButtonText: Parse("#33220A"),
                Accent: Parse("#F3AC47"),
                AccentSoft: Parse("#5B3711"),
                Danger: Parse("#E26C63"),
                DangerSoft: Parse("#3A2929"),
                DangerBorder: Parse("#7A4940"),
                LocalStatus: Parse("#F3AC47"),
                LocalStatusBorder: Parse("#CF8A2A"),
                LocalStatusText: Parse("#33220A"),
                Badge: Parse("#172033"),
                BadgeText: Parse("#FFFFFF"),
                ThumbnailShell: Parse("#F8FAFC"),
                ThumbnailBorder: Parse("#D8DEE8"),
                ThumbnailText: Parse("#2367A8"));

            /// <summary>
            /// This is the only one of the three factories that passes ThemeVariant.Light; the
            /// other two pass ThemeVariant.Dark. Text and TopText share one value here. In the two
            /// dark palettes CardSelected is lighter than Card and CardHover, but here it is much
            /// darker than both. A selected card therefore inverts its brightness relative to its
            /// neighbours instead of being gently raised.
            /// </summary>
            public static ThemePalette Sage() => new(
                ThemeVariant.Light,
                Shell: Parse("#B6CEB1"),
                Workspace: Parse("#D8C8B4"),
                Panel: Parse("#E5D6BF"),
                PanelElevated: Parse("#AFC7AA"),
                Header: Parse("#F2F6F4"),
                Toolbar: Parse("#D8D3C9"),
                Status: Parse("#E8E2D7"),
                Border: Parse("#7EA071"),
                Divider: Parse("#A8A095"),
                Text: Parse("#172017"),
                Heading: Parse("#183018"),
                Muted: Parse("#465842"),
                TopText: Parse("#172017"),
                Card: Parse("#D5E8CB"),
                CardSelected: Parse("#2F5B2F"),
                CardHover: Parse("#C8DEC0"),
                PreviewFrame: Parse("#E4CFB3"),
                PreviewBorder: Parse("#C6B79F"),
                PreviewPage: Parse("#FFFFFF"),
                Button: Parse("#D3C6B8"),
                ButtonHover: Parse("#E5D8CB"),
                ButtonPressed: Parse("#BCA889"),
                ButtonBorder: Parse("#B2A28F"),
                ButtonText: Parse("#284B28"),
                PrimaryButton: Parse("#D0C1AA"),
                PrimaryButtonHover: Parse("#E4D7C5"),
                PrimaryButtonPressed: Parse("#BCA078"),
                PrimaryButtonText: Parse("#2B4D2A"),
                Accent: Parse("#2F6A33"),
                AccentSoft: Parse("#BFD0AE"),
                Danger: Parse("#A75036"),
                DangerSoft: Parse("#DBC9B5"),
                DangerBorder: Parse("#BF9B86"),
                LocalStatus: Parse("#9BE5B2"),
                LocalStatusBorder: Parse("#80CE9A"),
                LocalStatusText: Parse("#214E35"),
                Badge: Parse("#172033"),
                BadgeText: Parse("#FFFFFF"),
                ThumbnailShell: Parse("#F8FAFC"),
                ThumbnailBorder: Parse("#D8DEE8"),
                ThumbnailText: Parse("#2367A8"));

            /// <summary>
            /// Builds a second palette on ThemeVariant.Dark, whose Header, Toolbar and Status share
            /// one light value while Shell, Workspace and the panels stay dark. TopText is dark
            /// here, the same value as ButtonText and PrimaryButtonText, whereas in DarkAmber it is
            /// light. PrimaryButtonPressed equals ButtonPressed, so both button kinds look the same
            /// while pressed. Danger and DangerSoft match DarkAmber's values, but DangerBorder
            /// differs.
            /// </summary>
            public static ThemePalette Graphite() => new(
                ThemeVariant.Dark,
                Shell: Parse("#15181D"),
                Workspace: Parse("#171A1F"),
                Panel: Parse("#1D2026"),
                PanelElevated: Parse("#202429"),
                Header: Parse("#CACBCB"),
                Toolbar: Parse("#CACBCB"),
                Status: Parse("#CACBCB"),
                Border: Parse("#3D434D"),
                Divider: Parse("#A7A9AD"),
                Text: Parse("#F2F4F7"),
                Heading: Parse("#F2F4F7"),
                Muted: Parse("#B8BEC9"),
                TopText: Parse("#111318"),
                Card: Parse("#202429"),
                CardSelected: Parse("#313944"),
                CardHover: Parse("#2A3038"),
                PreviewFrame: Parse("#FFFFFF"),
                PreviewBorder: Parse("#E8E8E8"),
                PreviewPage: Parse("#FFFFFF"),
                Button: Parse("#DDE0E5"),
                ButtonHover: Parse("#F3F5F8"),
                ButtonPressed: Parse("#C9CED6"),
                ButtonBorder: Parse("#A7ACB5"),
                ButtonText: Parse("#111318"),
                PrimaryButton: Parse("#E7EAF0"),
                PrimaryButtonHover: Parse("#FFFFFF"),
                PrimaryButtonPressed: Parse("#C9CED6"),
                PrimaryButtonText: Parse("#111318"),
                Accent: Parse("#A8D7FF"),
                AccentSoft: Parse("#303746"),
                Danger: Parse("#E26C63"),
                DangerSoft: Parse("#3A2929"),
                DangerBorder: Parse("#5C3736"),
                LocalStatus: Parse("#95F3BE"),
                LocalStatusBorder: Parse("#7AE5AA"),
                LocalStatusText: Parse("#10633D"),
                Badge: Parse("#172033"),
                BadgeText: Parse("#FFFFFF"),
                ThumbnailShell: Parse("#F8FAFC"),
                ThumbnailBorder: Parse("#D8DEE8"),
                ThumbnailText: Parse("#2367A8"));

            /// <summary>
            /// Wraps Avalonia's Color.Parse so the factories stay short. Every string passed in is
            /// #RRGGBB with no alpha digits, which Color.Parse reads as fully opaque. A malformed
            /// string throws at the factory call rather than yielding a default colour, so a typo
            /// surfaces as soon as that palette is first requested.
            /// </summary>
            private static Color Parse(string value) => Color.Parse(value);
        }
    }
}
