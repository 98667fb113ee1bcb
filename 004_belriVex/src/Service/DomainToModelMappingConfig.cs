/*
 * Registers AutoMapper maps, mostly from domain objects to service models, in a profile named
 * "MyProfile". The constructor declares every map, and AutoMapper uses them when a configuration
 * loads this profile. Maps without ForMember copy properties whose names match, and ForMember
 * covers renamed or repurposed fields. ReverseMap adds the opposite direction as well, so those
 * pairs can be converted both ways. Some domain types feed several model types, and some model
 * types are filled from more than one source type.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.TimeAndAttendance;

namespace belriVex.Service
{
    public partial class DomainToModelMappingConfig : Profile
    {
        public DomainToModelMappingConfig():base("MyProfile")
        {
            // CodeMasterValue and Description both take the same Value, so the two model fields
            // always hold identical text after mapping.
            CreateMap<CodeMaster, CodeMasterModel>().ForMember(m => m.Id, map => map.MapFrom(c => c.CodeMasterID))

                .ForMember(m => m.CodeMasterValue, map => map.MapFrom(c => c.Value))

                .ForMember(m => m.Description, map => map.MapFrom(c => c.Value));

            // EmployeeInfoModel is also the target of the EmployeeInfo map further down.
            // ReverseMap here registers EmployeeInfoModel to CodeWithAttribute as well.
            CreateMap<CodeWithAttribute, EmployeeInfoModel>()
                 .ForMember(m => m.Id, map => map.MapFrom(c => c.CodeID))
                 .ForMember(m => m.CodeMasterValue, map => map.MapFrom(c => c.AttributeCode)).ReverseMap();

            // Most members here have matching names on both sides. The actual renames are
            // CompanyId to CompanyID, Name to CompanyName and NYSITA to NYSITAPercentage.
            CreateMap<Core.CompanyDomain, Service.CompanyModel>().ForMember(m => m.CompanyID, map => map.MapFrom(c => c.CompanyId))

                .ForMember(m => m.CompanyName, map => map.MapFrom(c => c.Name))

            .ForMember(m => m.Description, map => map.MapFrom(c => c.Description))

            .ForMember(m => m.ShortName, map => map.MapFrom(c => c.ShortName))

            .ForMember(m => m.LicenseKey, map => map.MapFrom(c => c.LicenseKey))

            .ForMember(m => m.CompanyLogo, map => map.MapFrom(c => c.CompanyLogo))

            .ForMember(m => m.LogoHtml, map => map.MapFrom(c => c.LogoHtml))

            .ForMember(m => m.Subdomain, map => map.MapFrom(c => c.Subdomain))

            .ForMember(m => m.StartDate, map => map.MapFrom(c => c.StartDate))

            .ForMember(m => m.EndDate, map => map.MapFrom(c => c.EndDate))

            .ForMember(m => m.HomePageUrl, map => map.MapFrom(c => c.HomePageUrl))

            .ForMember(m => m.PrivacyPolicyUrl, map => map.MapFrom(c => c.PrivacyPolicyUrl))

            .ForMember(m => m.SupportUrl, map => map.MapFrom(c => c.SupportUrl))

            .ForMember(m => m.EmployeeCount, map => map.MapFrom(c => c.EmployeeCount))

            .ForMember(m => m.EmployerID, map => map.MapFrom(c => c.EmployerID))

            .ForMember(m => m.EmployerCode, map => map.MapFrom(c => c.EmployerCode))

            .ForMember(m => m.NYSITAPercentage, map => map.MapFrom(c => c.NYSITA))

            .ForMember(m => m.StartDayOfAWeek, map => map.MapFrom(c => c.StartDayOfAWeek))

            .ForMember(m => m.EndDayOfAWeek, map => map.MapFrom(c => c.EndDayOfAWeek));

            // The domain Name becomes DisplayName. Other SecurityGroupModel members rely on
            // matching names.
            CreateMap<SecurityGroupDomain, SecurityGroupModel>().ForMember(m => m.DisplayName, map => map.MapFrom(c => c.Name))

                .ForMember(m => m.Description, map => map.MapFrom(c => c.Description));

            // Matches by property name only, so a renamed property on either side is left unset.
            CreateMap<ESSSecurityGroupMapDomain, ESSSecurityGroupMapModel>();

            CreateMap<MSSSecurityGroupMapDomain, MSSSecurityGroupMapModel>()

            .ForMember(m => m.SecurityGroupIDTo, map => map.MapFrom(c => c.SecurityGroupIDTo))

            .ForMember(m => m.SecurityGroupIDDirect, map => map.MapFrom(c => c.SecurityGroupIDDirect));

            CreateMap<SecurityGroupMenuAccessMapDomain, SecurityGroupMenuAccessMapModel>();

            CreateMap<CompanySetupDomain, CompanySetupModel>();

            // The domain ID becomes FiscalYearID. The remaining members are listed with the same
            // names on both sides.
            CreateMap<FiscalYearDomain, FiscalYearModel>().ForMember(m => m.FiscalYearID, map => map.MapFrom(c => c.ID))

                .ForMember(m => m.Description, map => map.MapFrom(c => c.Description))

            .ForMember(m => m.NoOfPayPeriods, map => map.MapFrom(c => c.NoOfPayPeriods))

            .ForMember(m => m.StartDate, map => map.MapFrom(c => c.StartDate))

            .ForMember(m => m.EndDate, map => map.MapFrom(c => c.EndDate))

            .ForMember(m => m.Name, map => map.MapFrom(c => c.Name));

            // Only Status is renamed, to PayPeriodStatus. Every other member maps by name.
            CreateMap<FiscalYearPeriodDomain, FiscalYearPeriodModel>().ForMember(m => m.PayPeriodStatus, map => map.MapFrom(c => c.Status));

            CreateMap<PayPeriodAdjustmentTypeDomain, PayPeriodAdjustmentTypeModel>();

            // ID and Name become CalendarId and CalendarName.
            CreateMap<CalendarDomain, CalendarModel>().ForMember(m => m.CalendarId, map => map.MapFrom(c => c.ID))

            .ForMember(m => m.CalendarName, map => map.MapFrom(c => c.Name));

            CreateMap<PayrollAdjustmentDomain, PayrollAdjustmentModel>();

            // ReverseMap also registers PayPeriodModel to PayPeriodDomain on top of the renamed
            // members above.
            CreateMap<PayPeriodDomain, PayPeriodModel>().ForMember(m => m.FiscalYearID, map => map.MapFrom(c => c.FiscalYearId))

                .ForMember(m => m.PayPeriodID, map => map.MapFrom(c => c.ID))

            .ForMember(m => m.StartDate, map => map.MapFrom(c => c.StartDate))

            .ForMember(m => m.EndDate, map => map.MapFrom(c => c.EndDate))

            .ForMember(m => m.CheckDate, map => map.MapFrom(c => c.CheckDate))

            .ForMember(m => m.Status, map => map.MapFrom(c => c.Status))

            .ForMember(m => m.Description, map => map.MapFrom(c => c.Description))

            .ReverseMap();

            CreateMap<PayPeriodAdjustmentLockDomain, PayPeriodAdjustmentLockModel>();

            // This is one of four targets built from PayPeriodAdjustmentTypeDomain. IsAccrual is
            // taken from IsEarningType, and PayComponent from AdjustmentCode.
            CreateMap<PayPeriodAdjustmentTypeDomain, PayrollOutputTypeModel>().ForMember(m => m.PayrollOutputTypeID, map => map.MapFrom(c => c.ID))
            .ForMember(m => m.Name, map => map.MapFrom(c => c.Name))
            .ForMember(m => m.IsYTDTrackable, map => map.MapFrom(c => c.IsYTDTrackable))
            .ForMember(m => m.IsAccrual, map => map.MapFrom(c => c.IsEarningType))
            .ForMember(m => m.PayComponent, map => map.MapFrom(c => c.AdjustmentCode));

            // This is the model-to-domain direction for the convention map declared above, which
            // has no ReverseMap.
            CreateMap<PayPeriodAdjustmentTypeModel, PayPeriodAdjustmentTypeDomain>();

            // This map fills only the year-start pair of EmployeePayrollAdjustmentModel, from
            // OpeningBalance and OpeningAmount. The year-end pair comes from the EmployeeYTD map
            // below.
            CreateMap<PayrollAdjustmentDomain, EmployeePayrollAdjustmentModel>()
                .ForMember(m => m.YearStartToDateValue, map => map.MapFrom(c => c.OpeningBalance))
                .ForMember(m => m.YearStartToDateAmount, map => map.MapFrom(c => c.OpeningAmount));



            // GrossTotal and PayrollGross land in the "Taxable" fields. The tax and net members
            // keep their names.
            CreateMap<EmployeeYTD, EmployeeYTDModel>()
                .ForMember(m => m.TaxableGross, map => map.MapFrom(c => c.GrossTotal))
                .ForMember(m => m.TaxesEE, map => map.MapFrom(c => c.TaxesEE))
                .ForMember(m => m.TaxesER, map => map.MapFrom(c => c.TaxesER))
                .ForMember(m => m.TaxablePayrollGross, map => map.MapFrom(c => c.PayrollGross))
                .ForMember(m => m.PayrollTax, map => map.MapFrom(c => c.PayrollTax))
                .ForMember(m => m.NetPay, map => map.MapFrom(c => c.NetPay));

            // This map fills only the year-end pair of EmployeePayrollAdjustmentModel: Amount
            // becomes YearEndToDateAmount and Value becomes YearEndToDateValue.
            CreateMap<EmployeeYTD, EmployeePayrollAdjustmentModel>()
                .ForMember(m => m.YearEndToDateAmount, map => map.MapFrom(c => c.Amount))
                .ForMember(m => m.YearEndToDateValue, map => map.MapFrom(c => c.Value));

            // Source properties map onto the ChartDataSet members named here. For example, values
            // goes to data, valuesReg to datas, valuesOlt to datale, and colorcode to
            // backgroundColor.
            CreateMap<PayPeriodChartModel, ChartDataSet>()
                .ForMember(m => m.label, map => map.MapFrom(c=>c.lableno))
                .ForMember(m => m.data, map => map.MapFrom(c => c.values))
                .ForMember(m => m.datas, map => map.MapFrom(c => c.valuesReg))
                .ForMember(m => m.datale, map => map.MapFrom(c => c.valuesOlt))
                .ForMember(m => m.backgroundColor, map => map.MapFrom(c => c.colorcode));

            // NewEmployeeID becomes NewEmployeeIDTemp. ReverseMap also registers EmployeeInfoModel
            // to EmployeeInfo.
            CreateMap<EmployeeInfo, EmployeeInfoModel>()
                .ForMember(m => m.NewEmployeeIDTemp, map => map.MapFrom(c => c.NewEmployeeID))
                .ReverseMap();

            // Both directions rely on matching property names.
            CreateMap<Profile.PayrollGroupsDomain, PayrollGroupModel>().ReverseMap();
            CreateMap<Profile.PayClassesDomain, PayClassModel>().ReverseMap();

            // Both directions rely on matching property names.
            CreateMap<Profile.TransactionRejectionDomain, TransactionRejectionModel>().ReverseMap();


            // Both directions rely on matching property names.
            CreateMap<Profile.EmployeeTransactionRejectionHistoryDomain, EmployeeTransactionRejectionHistoryModel>().ReverseMap();


            #region : Time and Attendance Mappings :


            // Time and attendance maps use name convention only and have no reverse direction.
            CreateMap<TimeCardRequestedDetails, TimeCardRequestedDetailsModel>();

            CreateMap<ProjectDomain, Project>();

            CreateMap<TimeCardSummaryDomain, TimeCardSummaryModel>();

            // PayPeriodAdjustmentTypeDomain feeds both AccrualTypeModel and EarningTypeModel by
            // name convention.
            CreateMap<PayPeriodAdjustmentTypeDomain, AccrualTypeModel>();
            CreateMap<PayPeriodAdjustmentTypeDomain, EarningTypeModel>();

            #endregion
        }
    }
}
