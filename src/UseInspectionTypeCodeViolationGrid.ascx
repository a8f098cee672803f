<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grInspTypeCVGrps" runat="server" Bind="InspectionTypeCodeViolationGroup" DataKey="InspectionTypeCodeViolationGroupKey" AddMethod="InspCVGrpAdd" UpdateMethod="InspCVGrpUpdate">
  <wx:GridColumn id="gcKey" runat="server" Bind="InspectionTypeCodeViolationGroupKey" Visible="false" />
  <wx:GridColumn id="gcEffDate" runat="server" Text="Effective" Bind="EffectiveDate" />
  <wx:GridColumn id="gcExpDate" runat="server" Text="Expires" Bind="ExpireDate" />
  <wx:GridColumn id="gcInspType" runat="server" Text="Inspection Type" Bind="InspectionType.Code" Method="CVInspTypePopup" />
  <wx:GridColumn id="gcCVGrp" runat="server" Text="Code Violation Group" Bind="CodeViolationGroup.Code" />
</wx:Grid>
