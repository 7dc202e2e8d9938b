/*
 * Stores outpatient visit records and serves them over HTTP, while SyncAsync is also reached
 * through CAP subscribers. SetAsync and SyncAsync both upsert. When no Id is supplied they look up
 * an existing row by tenant, organization, patient and registration time, then choose between the
 * private UpdateAsync and AddAsync. A successful insert pushes a fresh notice to the tenant's
 * SignalR group. SyncAsync then publishes its outcome to a caller-supplied event name. Paged reads
 * attach patient and organization summaries fetched from user-center clients after the page has
 * been loaded.
 */
using Rendanix.DataAccess.SqlSugar;
using Rendanix.Model;
using Rendanix.Model.Request;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Hub;
using Rendanix.Patient.Request;
using Rendanix.Patient.Response;
using Rendanix.Patient.Service.Hub;
using Rendanix.UserCenter.Client;
using DotNetCore.CAP;
using Furion.FriendlyException;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using SqlSugar;
using System.ComponentModel;
using System.Data.SqlTypes;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 病人门诊信息服务
    /// </summary>
    [Description("病人门诊信息服务类")]
    [DisplayName("病人门诊信息服务类")]
    [ApiDescriptionSettings("Patient", Module = "patient", Order = 720)]
    public class OutpatientService : IOutpatientService
    {
        /// <summary>
        /// Used only in SyncAsync, to get the ICapPublisher at the moment a result is published.
        /// </summary>
        private readonly IServiceProvider _provider;
        private readonly ISqlSugarRepository<Outpatient> _repository;
        /// <summary>
        /// Typed hub context; AddAsync uses it to send NoticeAsync to a tenant group.
        /// </summary>
        private readonly IHubContext<PatientHub, IPatientHub> _context;
        /// <summary>
        /// Builds the notice payload that AddAsync pushes after a successful insert.
        /// </summary>
        private readonly IOnlineTenantService _onlineTenantService;
        /// <summary>
        /// Together with _organizationClient, fills in the display data on PageAsync results.
        /// </summary>
        private readonly IPatientClient _patientClient;
        private readonly IOrganizationClient _organizationClient;
        /// <summary>
        /// Supplies the caller's tenant id, which scopes PageAsync and the organization lookup.
        /// </summary>
        private readonly IUserManager _userManager;

        public OutpatientService(
            IServiceProvider provider,
            ISqlSugarRepository<Outpatient> repository,
            IOnlineTenantService onlineTenantService,
            IHubContext<PatientHub, IPatientHub> context,
            IPatientClient patientClient,
            IOrganizationClient organizationClient,
            IUserManager userManager)
        {
            _provider = provider;
            _repository = repository;
            _onlineTenantService = onlineTenantService;
            _context = context;
            _patientClient = patientClient;
            _organizationClient = organizationClient;
            _userManager = userManager;
        }

        /// <summary>
        /// 获取病人门诊信息分页列表
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [DisplayName("获取病人门诊信息分页列表")]
        [ApiDescriptionSettings(Name = "page")]
        [HttpGet]
        public virtual async Task<IPagedList<OutpatientItemResponse>> PageAsync([FromQuery] PageOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            // A tenant id of 0 or less turns off the tenant condition below, so such a caller
            // pages across all tenants.
            var tenantId = _userManager.TenantId;
            // ClearFilter drops the repository's global filters, so the tenant and IsDeleted
            // conditions are applied explicitly here instead.
            var query = _repository.AsQueryable().ClearFilter().WhereIF(tenantId > 0, x => x.TenantId == tenantId);
            // A RegistrationDate at or below SqlDateTime.MinValue (1753-01-01), including an unset
            // DateTime, skips the date filter. Otherwise DateIsSame matches rows registered on
            // that calendar day, ignoring the time.
            var resource = await query.WhereIF(request.RegistrationDate > SqlDateTime.MinValue.Value, x => SqlFunc.DateIsSame(x.RegistrationTime, request.RegistrationDate.Date))
                .Where(x => x.IsDeleted == false)
                .OrderBuilder(request)
                .ToPagedListAsync<Outpatient, OutpatientItemResponse>(request, cancellationToken);
            // Enrichment runs only when the page has items, which saves two remote calls on an
            // empty page.
            if (resource != null && resource.Items.HasVal())
            {
                // Fetches the full list of patient summaries in one call, then matches each row
                // against it in memory.
                var patients = await _patientClient.GetSimplesAsync(cancellationToken: cancellationToken);
                var organizations = await _organizationClient.GetOptionsAsync(tenantId, cancellationToken: cancellationToken);
                foreach (var item in resource.Items)
                {
                    // An id of 0 or less, or an id missing from the fetched list, leaves the field
                    // null rather than failing.
                    item.Patient = item.PatientId > 0 ? patients.FirstOrDefault(p => p.Id == item.PatientId) : null;
                    item.Organization = item.OrgId > 0 ? organizations.FirstOrDefault(o => o.Id == item.OrgId) : null;
                }
            }
            return resource;
        }

        /// <summary>
        /// 获取病人门诊信息列表
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [DisplayName("获取病人门诊信息列表")]
        public virtual async Task<IEnumerable<OutpatientItemResponse>> GetListAsync([FromQuery] ListOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            // Returns every row from the repository's default query, most recently modified first,
            // without paging or enrichment.
            return await _repository.AsQueryable().OrderByDescending(x => x.ModifyTime).Select<OutpatientItemResponse>().ToListAsync(cancellationToken);
        }

        /// <summary>
        /// 获取病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [ApiDescriptionSettings(Name = "Get")]
        [HttpGet]
        [DisplayName("获取单条病人门诊信息对象实例")]
        public virtual Task<OutpatientResponse> GetAsync([FromQuery] KeyOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // Projects directly to OutpatientResponse and takes the first row whose Id matches.
            return _repository.AsQueryable().Where(x => x.Id == request.Id).Select<OutpatientResponse>().FirstAsync(cancellationToken);
        }

        /// <summary>
        /// 设置病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [ApiDescriptionSettings(Name = "Set")]
        [HttpPost]
        [DisplayName("设置病人门诊信息")]
        public virtual async Task<bool> SetAsync(SetOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            // A null body is rejected before any lookup.
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            bool result = false;
            // A new record that carries its full natural key is first matched to an existing row.
            // For example, Id 0 with tenant 5, org 3, patient 9 and time T finds row 42, so the
            // request then updates row 42 instead of inserting a duplicate.
            if (request.Id == 0 && request.TenantId.HasVal() && request.OrgId.HasVal() && request.PatientId.HasVal() && request.RegistrationTime.HasVal())
            {
                request.Id = await _repository.AsQueryable().Where(x => x.TenantId == request.TenantId && x.OrgId == request.OrgId && x.PatientId == request.PatientId && x.RegistrationTime == request.RegistrationTime).Select(x => x.Id).FirstAsync(cancellationToken);
            }
            // Only a positive Id that still exists leads to an update; an Id of 0 or an unknown Id
            // leads to an insert.
            var any = request.Id > 0 ? await _repository.IsAnyAsync(x => x.Id == request.Id, cancellationToken) : false;
            if (any)
            {
                result = await UpdateAsync(request, cancellationToken);
            }
            else
            {
                (result, _) = await AddAsync(request, cancellationToken);
            }
            return result;
        }

        /// <summary>
        /// 设置病人门诊信息贫困户类别
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [ApiDescriptionSettings(Name = "SetPatientType")]
        [HttpPost]
        [DisplayName("设置病人门诊信息贫困户类别")]
        public virtual async Task<bool> SetPatientTypeAsync(SetPatientTypeRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // Rejects patient-type values that are not defined members of the PatientType enum
            // before reading the database.
            if (!Enum.IsDefined(typeof(PatientType), request.PatientType)) throw Oops.Oh(ErrorCode.y1003);
            // Starts as true, so a request whose Id matches no row writes nothing and still
            // returns true.
            var result = true;
            var entity = await _repository.AsQueryable().FirstAsync(x => x.Id == request.Id, cancellationToken);
            if (entity.HasVal())
            {
                // ReSetValue sets only PatientType on the loaded entity. IgnoreColumns(true, …)
                // leaves null columns out of the UPDATE, and the result is true when at least one
                // row changes.
                result = await _repository.AsUpdateable(entity)
                    .ReSetValue(x => { x.PatientType = request.PatientType; })
                    .IgnoreColumns(true, false, false)
                    .ExecuteCommandAsync(cancellationToken) > 0;
            }
            return result;
        }

        /// <summary>
        /// 同步病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [NonAction]
        [DisplayName("同步病人门诊信息")]
        public virtual async Task<bool> SyncAsync(SyncRequest<SetOutpatientRequest> request, CancellationToken cancellationToken = default)
        {
            // Starts as a failure, so a request that neither deletes nor carries Data publishes
            // nothing and returns false.
            var result = SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
            // Deletion needs a positive BusinessId. A deleted message with BusinessId 0 but with
            // Data falls through to the upsert branch.
            if (request.IsDeleted && request.BusinessId > 0)
            {
                // DeleteAsync throws when the row is missing, so that case ends in an exception
                // and not in a Fail result.
                result = await DeleteAsync(new KeyOutpatientRequest { Id = request.BusinessId }, cancellationToken) ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
            }
            else if (request.Data.HasVal())
            {
                if (request.BusinessId > 0)
                {
                    // A known BusinessId becomes the target Id, unless the natural-key lookup
                    // below finds another row.
                    request.Data.Id = request.BusinessId;
                }

                var isGetId = false;
                // The row is looked up by tenant, organization, patient and registration time only
                // when all four have values.
                var any = !isGetId && request.Data.TenantId.HasVal() && request.Data.OrgId.HasVal() && request.Data.PatientId.HasVal() && request.Data.RegistrationTime.HasVal() ? await _repository.IsAnyAsync(x => x.TenantId == request.Data.TenantId && x.OrgId == request.Data.OrgId && x.PatientId == request.Data.PatientId && x.RegistrationTime == request.Data.RegistrationTime, cancellationToken) : false;
                if (any)
                {
                    // A natural-key match replaces Data.Id and BusinessId. For example, BusinessId
                    // 8 with a key matching row 17 gives 17 for both, so the reported id follows
                    // the stored row.
                    request.Data.Id = await _repository.AsQueryable().Where(x => x.TenantId == request.Data.TenantId && x.OrgId == request.Data.OrgId && x.PatientId == request.Data.PatientId && x.RegistrationTime == request.Data.RegistrationTime).Select(x => x.Id).FirstAsync(cancellationToken);
                    if (request.Data.Id > 0)
                    {
                        request.BusinessId = request.Data.Id;
                        isGetId = true;
                    }
                }

                // The Id is checked again because a BusinessId from the caller may point to a row
                // that no longer exists, which turns the request into an insert.
                any = request.Data.Id > 0 ? await _repository.IsAnyAsync(x => x.Id == request.Data.Id, cancellationToken) : false;
                if (any)
                {
                    result = await UpdateAsync(request.Data, cancellationToken) ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
                }
                else
                {
                    var addResult = await AddAsync(request.Data, cancellationToken);
                    if (addResult.IsOK)
                    {
                        // After an insert, the new row's id is reported back as BusinessId in the
                        // published result.
                        request.BusinessId = addResult.Id;
                    }
                    result = addResult.IsOK ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
                }
            }
            // Only successful results are published, and only when ResultEventId is not blank. The
            // return value is true only when that publish happens.
            if (result != null && result.SyncStatus == SyncStatus.Success && !string.IsNullOrWhiteSpace(request.ResultEventId))
            {
                await _provider.GetService<ICapPublisher>()?.PublishAsync(request.ResultEventId, result, cancellationToken: cancellationToken);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [ApiDescriptionSettings(Name = "Delete")]
        [HttpDelete]
        [DisplayName("删除病人门诊信息")]
        public virtual async Task<bool> DeleteAsync([FromQuery] KeyOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            var entity = await _repository.AsQueryable().FirstAsync(x => x.Id == request.Id, cancellationToken);
            // A missing row raises s1003 instead of returning false.
            if (!entity.HasVal())
            {
                throw Oops.Oh(ErrorCode.s1003);
            }
            // The loaded entity is handed to FakeDeleteUserAsync, and the method returns true when
            // more than zero rows are affected.
            return await _repository.FakeDeleteUserAsync(entity, cancellationToken) > 0;
        }

        #region private method

        /// <summary>
        /// 增加门诊
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private async Task<(bool IsOK, long Id)> AddAsync(SetOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // Mapster copies the request fields onto a new entity, including any Id the request
            // carries.
            var entity = request.Adapt<Outpatient>();
            bool result = false;
            if (entity.HasVal())
            {
                if (await _repository.InsertAsync(entity, cancellationToken))
                {
                    // Success requires both a true insert result and a positive Id on the entity
                    // after the insert.
                    result = entity.Id > 0;
                }
            }
            if (result)
            {
                //更新病人通知消息
                string groupName = $"{PatientHub.GROUP_ONLINE}{entity.TenantId}";
                // The notice is built only after a successful insert, and it is sent to the group
                // named by GROUP_ONLINE followed by the tenant id.
                var res = await _onlineTenantService.GetNoticeAsync(entity.TenantId, cancellationToken);
                await _context.Clients.Groups(groupName).NoticeAsync(res, cancellationToken);
            }
            // A failed insert returns (false, 0), so callers never receive an id for a row that
            // was not written.
            return (result, result ? entity.Id : 0);
        }

        /// <summary>
        /// 编辑门诊
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        /// <exception cref="Oops"></exception>
        private async Task<bool> UpdateAsync(SetOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // The whole request is mapped, so this method updates the row identified by the
            // entity's key. Unlike AddAsync, it sends no hub notice.
            var entity = request.Adapt<Outpatient>();
            bool result = false;
            if (entity.HasVal())
            {
                // IgnoreColumns(true, …) leaves null properties out of the UPDATE, so fields the
                // request leaves null keep their stored values.
                result = await _repository.AsUpdateable(entity)
                    .IgnoreColumns(true, false, false)
                    .ExecuteCommandAsync(cancellationToken) > 0;
            }
            return result;
        }
        #endregion
    }
}
