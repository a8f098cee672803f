<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grReviewTypeGroupLink" runat="server" Bind="ReviewTypeGroupLinkCollection" DataKey="ReviewType.ReviewTypeKey" DeleteMethod="OnDeleteReviewTypeGroupLink">
  <wx:GridColumn id="gcReviewTypeKey" runat="server" Text="Key" Bind="ReviewType.ReviewTypeKey" Visible="false" />
  <wx:GridColumn id="gcReviewType" runat="server" Text="Review Type" Bind="ReviewType.Code" />
  <wx:GridColumn id="gcApplicationType" runat="server" Text="Application Type" Bind="ReviewType.ApplicationType.ApplicationType" />
</wx:Grid>
<wx:NavigationBar id="nbReviewTypes" runat="server">
  <wx:Button id="btnAdd" runat="server" Text="Add" PredefinedType="Add" Method="OnReviewTypePopup" />
</wx:NavigationBar>
