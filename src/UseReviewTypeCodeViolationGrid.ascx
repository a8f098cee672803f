<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grReviewTypeCVGrps" runat="server" Bind="ReviewTypeCodeViolationGroup" DataKey="ReviewTypeCodeViolationGroupKey" AddMethod="ReviewCVGrpAdd" UpdateMethod="ReviewCVGrpUpdate">
  <wx:GridColumn id="gcKey" runat="server" Bind="ReviewTypeCodeViolationGroupKey" Visible="false" />
  <wx:GridColumn id="gcEffDate" runat="server" Text="Effective" Bind="EffectiveDate" />
  <wx:GridColumn id="gcExpDate" runat="server" Text="Expires" Bind="ExpireDate" />
  <wx:GridColumn id="gcReviewType" runat="server" Text="Review Type" Bind="ReviewType.Code" Method="CVReviewTypePopup" />
  <wx:GridColumn id="gcCVGrp" runat="server" Text="Code Violation Group" Bind="CodeViolationGroup.Code" />
</wx:Grid>
