/*
 * Builds the icon picker's candidates from a space-separated list of Bootstrap Icons names, adding
 * the class prefix each name needs to render as an icon.
 */
namespace Codeer.LowCode.Blazor.Designer.Models
{
    /// <summary>
    /// アイコン選択の候補 (Bootstrap Iconsのクラス)
    /// </summary>
    internal static class IconCandidate
    {
        /// <summary>
        /// Names must be separated by exactly one space, because the string is split on single
        /// spaces and a doubled or trailing space would yield an empty entry that becomes the bare
        /// prefix. Example: "gear-fill" becomes "bi bi-gear-fill". The resulting array is built
        /// once, when the class is initialized.
        /// </summary>
        const string Names =
            "house house-door gear gear-fill person person-fill people people-fill person-circle search " +
            "plus plus-circle dash dash-circle x x-circle check check-circle pencil pencil-square " +
            "trash trash3 floppy folder folder2-open file-earmark file-earmark-text files clipboard clipboard-check " +
            "calendar calendar3 calendar-event clock alarm bell bell-fill envelope envelope-fill telephone " +
            "chat chat-dots info-circle question-circle exclamation-circle exclamation-triangle star star-fill heart heart-fill " +
            "bookmark tag tags cart cart3 bag box box-seam truck building " +
            "shop bank cash cash-coin coin credit-card wallet receipt graph-up bar-chart " +
            "pie-chart table list list-ul list-check grid grid-3x3-gap columns kanban funnel " +
            "sort-down sort-up arrow-left arrow-right arrow-up arrow-down arrow-repeat arrow-clockwise box-arrow-in-right box-arrow-right " +
            "download upload cloud cloud-upload cloud-download link link-45deg paperclip printer image " +
            "camera camera-video music-note play-fill pause-fill stop-fill lock unlock key shield-check " +
            "eye eye-slash globe geo-alt map pin flag lightning sun moon " +
            "cpu database server hdd laptop phone display wifi bug tools " +
            "wrench hammer briefcase journal book mortarboard award trophy gift palette " +
            "chevron-left chevron-right chevron-up chevron-down three-dots three-dots-vertical filter share send inbox archive";

        /// <summary>
        /// アイコンのクラス名
        /// </summary>
        public static IEnumerable<string> Icons { get; } = Names.Split(' ').Select(name => "bi bi-" + name).ToArray();
    }
}
