/*
 * Renders a dimension marker: a root div with the orientation as an attribute, an optional
 * distance style, fixed markup for a line with two arrowheads, and a clickable text div showing
 * Value. Each element carries the scope attribute by hand so that the component's scoped style
 * rules, which select on it, match.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents {
    public class CellGeometryDashedArrow : ComponentBase {
        /// <summary>
        /// スコープCSS属性
        /// </summary>
        const string ScopeAttribute = "b-7o66b3lrl8";

        /// <summary>
        /// 線と矢印の固定部分
        /// </summary>
        const string DecorationMarkup =
            "<div class=\"geometry-border\" " + ScopeAttribute + "></div>\r\n" +
            "  <div class=\"arrow-start\" " + ScopeAttribute + "></div>\r\n" +
            "  <div class=\"arrow-end\" " + ScopeAttribute + "></div>\r\n  ";

        /// <summary>
        /// 値
        /// </summary>
        [Parameter] public double Value { get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        [Parameter] public OrientationType Orientation { get; set; }
        /// <summary>
        /// クリック時イベント
        /// </summary>
        [Parameter] public EventCallback OnClick { get; set; }
        /// <summary>
        /// 距離
        /// </summary>
        [Parameter] public int? Distance { get; set; }

        /// <summary>
        /// 方向切替
        /// </summary>
        public enum OrientationType {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "root");
            // The enum is written as its name, such as Vertical, so styles can select on the
            // orientation attribute.
            builder.AddAttribute(2, "orientation", Orientation);
            builder.AddAttribute(3, "style", GetStyle());
            builder.AddAttribute(4, ScopeAttribute);
            builder.AddMarkupContent(5, DecorationMarkup);

            // Clicks on the text invoke OnClick, with the default action prevented and propagation
            // stopped, so ancestors never see the click.
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "geometry-text");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddEventPreventDefaultAttribute(9, "onclick", true);
            builder.AddEventStopPropagationAttribute(10, "onclick", true);
            builder.AddAttribute(11, ScopeAttribute);
            // The value is shown as plain text with no formatting applied.
            builder.AddContent(12, Value);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// スタイル取得
        /// </summary>
        /// <returns></returns>
        private string GetStyle() {
            // Without a distance, the root gets an empty style and no --distance variable is set.
            if (!Distance.HasValue) return "";
            // For example, a Distance of 40 yields "--distance: 40px;".
            return $"--distance: {Distance}px;";
        }
    }
}
