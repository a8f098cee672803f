<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridFeeTypeInspection" runat="server" Bind="FeeType.InspectionTypes" DataKey="InspectionType.InspectionTypeKey" AddMethod="OnFeeInspectionTypePopup">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="InspectionType.InspectionTypeKey" />
  <wx:GridColumn id="gcCode" runat="server" Text="Inspection Type" Bind="InspectionType.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="InspectionType.Description" />
</wx:Grid>
