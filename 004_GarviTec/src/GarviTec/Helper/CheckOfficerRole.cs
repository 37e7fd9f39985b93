/*
 * Asks the server, through the shared Captin client, whether an officer holds any of the roles
 * selected by flags. It checks the roles one at a time and returns true at the first confirmed
 * role. Each call replaces the static token source and client fields, so concurrent calls share
 * and overwrite them. Any exception, including one from a missing id, is shown as an alert popup
 * and yields false.
 */
using GarviTec.ViewModels;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Domain.Enums;
using ZaltaTo.Captin.Infrastructure.Utility;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public class CheckOfficerRole
    {
		public static string ErrorMessage = AppResource.PermissionDeniedMessage;
		static CancellationTokenSource cancellationToken;
		static CaptinClientXamarinForms captinClient;

		public CheckOfficerRole()
		{

		}

		/// <summary>
		/// Flags are combined with OR and checked in this order: app admin, agency admin, IC, ILC,
		/// field officer, tipline operator, call center admin. Checks after the first success are
		/// skipped. Every flag that is set needs the ids its call uses; for example, isCheckIC
		/// needs agencyId, officerId and incidentId, and a null one throws at .Value.
		/// </summary>
		public static async Task<bool> CheckRole(Guid? agencyId = null, Guid? officerId = null, Guid? incidentId = null, bool isCheckAppAdmin = false, bool isCheckAgencyAdmin = false, bool isCheckIC = false, bool isCheckILC = false, bool isCheckFieldOfficer = false, bool isCheckCustomRole = false, bool isCheckTiplineOperator = false, bool isCheckCallCenterAdmin = false)
		{
			try
			{
				cancellationToken = new CancellationTokenSource();
				// Fails if Bootstrap.Start has not run, because container is then null; the
				// exception is caught below.
				captinClient = DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
				if (isCheckAppAdmin)
				{
					var response = await captinClient.CheckAgentasAppAdmin(officerId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					// A failed call or a false result falls through to the next flag instead of
					// returning.
					if (response.Success && response.Data == true)
						return true;
				}
				if (isCheckAgencyAdmin)
				{
					var response = await captinClient.CheckAgentasAgnecyAdmin(agencyId.Value, officerId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					if (response.Success && response.Data == true)
						return true;
				}
				if (isCheckIC)
				{
					var response = await captinClient.CheckAgentasIC(agencyId.Value, officerId.Value, incidentId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					if (response.Success && response.Data == true)
						return true;
				}
				if (isCheckILC)
				{
					var response = await captinClient.CheckAgentasILC(agencyId.Value, officerId.Value, incidentId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					if (response.Success && response.Data == true)
						return true;
				}
				if (isCheckFieldOfficer)
				{
					var response = await captinClient.CheckAgentasFieldOfficer(agencyId.Value, officerId.Value, incidentId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					if (response.Success && response.Data == true)
						return true;
				}
				if (isCheckTiplineOperator)
				{
					var response = await captinClient.CheckAgentasTiplineOperator(agencyId.Value, officerId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					if (response.Success && response.Data == true)
						return true;
				}
				if (isCheckCallCenterAdmin)
				{
					var response = await captinClient.CheckAgentasCallCenterAdmin(agencyId.Value, officerId.Value, TorrerioData.AuthToken, cancellationToken.Token);
					if (response.Success && response.Data == true)
						return true;
				}
			}
			catch (Exception ex)
			{
				await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
			}
			// Reached when no flag is set, no check succeeds, or an exception was shown.
			return false;
		}
	}
}
