/*
 * Stores online tenant rows, each identified by a tenant id plus a connection id. It serves paged,
 * full-list and single-row reads, an upsert through SetAsync, deletion, and a sync entry point
 * that upserts or deletes and then publishes a CAP result event. GetNoticeAsync is separate: it
 * counts today's inpatients and outpatients, pages the newest of them, and attaches patient and
 * organization details from remote clients. SetAsync and SyncAsync first look up an existing row
 * by the tenant/connection pair. They then call UpdateAsync or AddAsync depending on whether that
 * id exists, and both helpers refuse a pair already held by another row.
 */
using Rendanix.DataAccess.SqlSugar;
using Rendanix.Model;
using Rendanix.Model.Request;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Request;
using Rendanix.Patient.Response;
using Rendanix.Service;
using Rendanix.UserCenter.Client;
using DotNetCore.CAP;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using Mapster;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using SqlSugar;
using System.ComponentModel;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 在线租户服务类
    /// </summary>
    [Description("在线租户服务类")]
    [DisplayName("在线租户服务类")]
    [ApiDescriptionSettings("Patient", Module = "patient", Order = 730)]
    public class OnlineTenantService : IDynamicApiController, IOnlineTenantService, IService, ITransient, IPrivateDependency
    {
        /// <summary>
        /// Caps each notice list at one page of 10 rows. The daily counts are not limited by it.
        /// </summary>
        private const int PAGE_SIZE = 10;
        /// <summary>
        /// Used only in SyncAsync, to resolve an ICapPublisher when a result event has to be sent.
        /// </summary>
        private readonly IServiceProvider _provider;
        private readonly IUserManager _userManager;
        private readonly ISqlSugarRepository<OnlineTenant> _repository;
        private readonly ISqlSugarRepository<Inpatient> _inRepository;
        private readonly ISqlSugarRepository<Outpatient> _outRepository;
        private readonly IPatientClient _patientClient;
        private readonly IOrganizationClient _organizationClient;

        #region === 通知首页 ===

        /// <summary>
        /// 获取通知信息
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [AllowAnonymous]
        [DisplayName("获取通知信息")]
        [ApiDescriptionSettings(Name = "notice")]
        [HttpGet]
        public virtual async Task<PatientNoticeRequest> GetNoticeAsync(long tenantId, CancellationToken cancellationToken = default)
        {
            // A tenantId of zero or less falls back to the current user's tenant. For example, a
            // call with tenantId=0 counts rows for _userManager.TenantId.
            if (!(tenantId > 0))
                tenantId = _userManager.TenantId;

            PatientNoticeRequest request = new();

            // DateIsSame compares by date, so any time on the local current day matches.
            DateTime today = DateTime.Today;
            // These counts cover every matching row for the day. They are taken separately from
            // the 10-row pages below, so InNumber can be larger than the number of items in
            // InPages.
            request.InNumber = await _inRepository.CountAsync(x => x.TenantId == tenantId && SqlFunc.DateIsSame(x.InHospatilTime, today), cancellationToken);
            request.OutNumber = await _outRepository.CountAsync(x => x.TenantId == tenantId && SqlFunc.DateIsSame(x.RegistrationTime, today), cancellationToken);

            // Only page 1 is read, newest admission first. The outpatient page below is ordered by
            // registration time in the same way.
            request.InPages = await _inRepository.AsQueryable().GetPageListAsync<Inpatient, InpatientItemResponse>(new PageRequest { Page = 1, Size = PAGE_SIZE }, x => x.TenantId == tenantId && SqlFunc.DateIsSame(x.InHospatilTime, today), null, x => x.InHospatilTime, OrderByType.Desc, cancellationToken);
            request.OutPages = await _outRepository.AsQueryable().GetPageListAsync<Outpatient, OutpatientItemResponse>(new PageRequest { Page = 1, Size = PAGE_SIZE }, x => x.TenantId == tenantId && SqlFunc.DateIsSame(x.RegistrationTime, today), null, x => x.RegistrationTime, OrderByType.Desc, cancellationToken);

            // The two remote lookups run only when at least one page has items, so an empty day
            // makes no client calls.
            if ((request.InPages != null && request.InPages.Items.HasVal()) || (request.OutPages != null && request.OutPages.Items.HasVal()))
            {
                // Both lists are fetched once and matched in memory for every item, instead of one
                // remote call per row.
                var patients = await _patientClient.GetSimplesAsync("", 0, cancellationToken);
                var organizations = await _organizationClient.GetOptionsAsync(tenantId, 0, cancellationToken);

                if (request.InPages != null && request.InPages.Items.HasVal())
                {
                    foreach (var item in request.InPages.Items)
                    {
                        // An id of zero or less leaves the detail null without a search. An id
                        // that is not found also gives null through FirstOrDefault.
                        item.Patient = (item.PatientId > 0) ? patients.FirstOrDefault(p => p.Id == item.PatientId) : null;
                        item.Organization = (item.OrgId > 0) ? organizations.FirstOrDefault(o => o.Id == item.OrgId) : null;
                    }
                }

                if (request.OutPages != null && request.OutPages.Items.HasVal())
                {
                    foreach (var item in request.OutPages.Items)
                    {
                        item.Patient = (item.PatientId > 0) ? patients.FirstOrDefault(p => p.Id == item.PatientId) : null;
                        item.Organization = (item.OrgId > 0) ? organizations.FirstOrDefault(o => o.Id == item.OrgId) : null;
                    }
                }
            }
            return request;
        }

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="userManager"></param>
        /// <param name="repository"></param>
        /// <param name="inRepository"></param>
        /// <param name="outRepository"></param>
        /// <param name="patientClient"></param>
        /// <param name="organizationClient"></param>
        public OnlineTenantService(IServiceProvider provider, IUserManager userManager, ISqlSugarRepository<OnlineTenant> repository, ISqlSugarRepository<Inpatient> inRepository, ISqlSugarRepository<Outpatient> outRepository, IPatientClient patientClient, IOrganizationClient organizationClient)
        {
            _provider = provider;
            _userManager = userManager;
            _repository = repository;
            _inRepository = inRepository;
            _outRepository = outRepository;
            _patientClient = patientClient;
            _organizationClient = organizationClient;
        }

        /// <summary>
        /// 获取在线租户分页列表
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [AllowAnonymous]
        [DisplayName("获取在线租户分页列表")]
        [ApiDescriptionSettings(Name = "page")]
        [HttpGet]
        public virtual async Task<IPagedList<OnlineTenantItemResponse>> PageAsync([FromQuery] PageOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            // Ordering and paging both come from the request. OrderBuilder is given "Id" as a
            // column argument.
            return await _repository.AsQueryable()
                .OrderBuilder(request, "", "Id", true)
                .ToPagedListAsync<OnlineTenant, OnlineTenantItemResponse>(request, cancellationToken);
        }

        /// <summary>
        /// 获取在线租户列表
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [DisplayName("获取在线租户列表")]
        public virtual async Task<IEnumerable<OnlineTenantItemResponse>> GetListAsync([FromQuery] ListOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            // The request's fields are not applied here, so every online tenant row is projected
            // and returned.
            return await _repository.AsQueryable().Select<OnlineTenantItemResponse>()
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// 获取单条在线租户对象实例
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="FriendlyException"></exception>
        [ApiDescriptionSettings(Name = "Get")]
        [HttpGet]
        [DisplayName("获取单条在线租户对象实例")]
        public virtual Task<OnlineTenantResponse> GetAsync([FromQuery] KeyOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            // A null request raises D1002 before any query runs. Otherwise the row is matched on
            // Id alone.
            if (request == null) throw Oops.Oh(ErrorCode.D1002);

            return _repository.AsQueryable()
                .Where(x => x.Id == request.Id)
                .Select<OnlineTenantResponse>()
                .FirstAsync(cancellationToken);
        }

        /// <summary>
        /// 设置在线租户
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="FriendlyException"></exception>
        [ApiDescriptionSettings(Name = "Set")]
        [HttpPost]
        [DisplayName("设置在线租户")]
        public virtual async Task<bool> SetAsync(SetOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.D1002);

            bool result = false;

            // When no id is supplied but both pair values are, the existing row for that pair is
            // looked up. This lets a repeated call for the same tenant and connection update that
            // row rather than reach AddAsync, which would throw D1009.
            if (request.Id == 0 && request.TenantId.HasVal() && request.ConnectionId.HasVal())
            {
                request.Id = await _repository.AsQueryable().Where(x => x.TenantId == request.TenantId && x.ConnectionId == request.ConnectionId).Select(x => x.Id).FirstAsync(cancellationToken);
            }

            // A positive id is not enough on its own. The row must also exist, and an id with no
            // row goes down the add path.
            bool isUpdate = request.Id > 0;
            if (isUpdate)
                isUpdate = await _repository.IsAnyAsync(x => x.Id == request.Id, cancellationToken);
            if (isUpdate)
            {
                result = await UpdateAsync(request, cancellationToken); // 更新
            }
            else
            {
                // The new id is discarded. Callers of SetAsync receive only the success flag.
                var (addBool, addId) = await AddAsync(request, cancellationToken);
                result = addBool;
            }

            return result;
        }

        /// <summary>
        /// 同步在线租户
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [NonAction]
        [DisplayName("同步在线租户")]
        public virtual async Task<bool> SyncAsync(SyncRequest<SetOnlineTenantRequest> request, CancellationToken cancellationToken = default)
        {
            // The result starts as Fail. If the request is neither a delete with a business id nor
            // carries data, nothing is published and false is returned.
            var result = SyncResult.Fail(request.TableName, request.Id, request.BusinessId);

            // DeleteAsync throws D1013 when the row is missing, so that case raises an exception
            // instead of producing a Fail result.
            if (request.IsDeleted && request.BusinessId > 0)
            {
                result = await DeleteAsync(new KeyOnlineTenantRequest { Id = request.BusinessId }, cancellationToken)
                    ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
            }
            else if (request.Data.HasVal())
            {
                // A positive BusinessId takes priority over any Id already in the data.
                if (request.BusinessId > 0)
                {
                    request.Data.Id = request.BusinessId;
                }

                // isGetId is always false at this check. A row found by the pair replaces the id,
                // and BusinessId is updated as well, so the published result names the actual row.
                // For example, BusinessId 5 with its pair held by row 9 becomes Data.Id 9 and
                // BusinessId 9, and row 9 is updated.
                bool isGetId = false;
                if (isGetId == false && request.Data.TenantId.HasVal() && request.Data.ConnectionId.HasVal())
                {
                    if (await _repository.IsAnyAsync(x => x.TenantId == request.Data.TenantId && x.ConnectionId == request.Data.ConnectionId, cancellationToken))
                    {
                        request.Data.Id = await _repository.AsQueryable().Where(x => x.TenantId == request.Data.TenantId && x.ConnectionId == request.Data.ConnectionId).Select(x => x.Id).FirstAsync(cancellationToken);
                        if (request.Data.Id > 0)
                        {
                            request.BusinessId = request.Data.Id;
                            isGetId = true;
                        }
                    }
                }

                // The update is chosen only when the resolved id belongs to an existing row.
                // Otherwise the add path runs and its pair check can still throw D1009.
                bool isUpdate = request.Data.Id > 0;
                if (isUpdate)
                    isUpdate = await _repository.IsAnyAsync(x => x.Id == request.Data.Id, cancellationToken);
                if (isUpdate)
                {
                    result = await UpdateAsync(request.Data, cancellationToken)
                    ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
                }
                else
                {
                    // After a successful insert, BusinessId is set to the new id so the result
                    // reports the row that was created.
                    var (addBool, addId) = await AddAsync(request.Data, cancellationToken);
                    if (addBool)
                    {
                        request.BusinessId = addId;
                    }
                    result = addBool
                        ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
                }
            }

            // An event is published only for a successful result with a non-blank ResultEventId. A
            // successful sync without an event id therefore still returns false.
            if (result != null && result.SyncStatus == SyncStatus.Success && !string.IsNullOrWhiteSpace(request.ResultEventId))
            {
                // The publisher is resolved on demand from the service provider rather than
                // through the constructor.
                var publisher = _provider.GetService<ICapPublisher>();
                await publisher?.PublishAsync(request.ResultEventId, result, cancellationToken: cancellationToken);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除在线租户
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="FriendlyException"></exception>
        [ApiDescriptionSettings(Name = "Delete")]
        [HttpDelete]
        [DisplayName("删除在线租户")]
        public virtual async Task<bool> DeleteAsync([FromQuery] KeyOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.D1002);
            // Checking existence first means a missing id raises D1013 instead of returning false
            // from the delete.
            if (!await _repository.IsAnyAsync(x => x.Id == request.Id, cancellationToken))
            {
                throw Oops.Oh(ErrorCode.D1013);
            }
            return await _repository.DeleteAsync(x => x.Id == request.Id, cancellationToken);
        }

        #region 公共方法

        /// <summary>
        /// Returns the success flag and the new id, with 0 as the id whenever the insert did not
        /// succeed. The pair check runs on whatever tenant and connection values the request holds,
        /// so an existing pair raises D1009 before any mapping.
        /// </summary>
        private async Task<(bool, long)> AddAsync(SetOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.D1002);

            if (await _repository.IsAnyAsync(x => x.TenantId == request.TenantId && x.ConnectionId == request.ConnectionId, cancellationToken))
                throw Oops.Oh(ErrorCode.D1009);

            var item = request.Adapt<OnlineTenant>();

            bool result = false;
            if (item.HasVal())
            {
                if (await _repository.InsertAsync(item, cancellationToken))
                {
                    // Success requires both a true insert result and a positive Id on the mapped
                    // entity afterwards.
                    result = item.Id > 0;
                }
            }
            // A failed or skipped insert reports (false, 0), so callers never receive a stale id.
            return (result, result ? item.Id : 0);
        }

        private async Task<bool> UpdateAsync(SetOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.D1002);

            // Only a different row holding the same pair is rejected, so a row may keep its own
            // tenant and connection on update.
            if (await _repository.IsAnyAsync(x => (x.TenantId == request.TenantId && x.ConnectionId == request.ConnectionId) && x.Id != request.Id, cancellationToken))
                throw Oops.Oh(ErrorCode.D1009);

            var item = request.Adapt<OnlineTenant>();

            bool result = false;
            if (item.HasVal())
            {
                // IgnoreColumns(true) skips null properties, so fields left null in the request
                // keep their stored values. The update counts as successful only when at least one
                // row is affected.
                result = await _repository.AsUpdateable(item).IgnoreColumns(true).ExecuteCommandAsync(cancellationToken) > 0;
            }

            return result;
        }

        #endregion

    }
}
