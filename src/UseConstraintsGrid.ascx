<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gConstraintsGrid" runat="server" UpdateMethod="OnUpdateConstraint">
  <wx:GridColumn id="gcConstraint" runat="server" Text="Constraint" />
  <wx:GridColumn id="gcConstraintKey" runat="server" Visible="false" />
  <wx:GridColumn id="gcApplTypeKey" runat="server" Visible="false" />
  <wx:GridColumn id="gcMilestoneKey" runat="server" Visible="false" />
  <wx:GridColumn id="gcSetting" runat="server" Text="Setting" />
</wx:Grid>
