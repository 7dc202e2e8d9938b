/*
 * Maintains inpatient records through the repository. SetAsync and SyncAsync choose between update
 * and insert once the record's Id is settled, looking it up by tenant, organization, patient and
 * admission time where needed. Inserts go through AddAsync, which after success pushes the
 * tenant's recomputed notice to that tenant's online SignalR group. Single-field setters share
 * SetValueAsync, deletion sets IsDeleted, and SyncAsync publishes a CAP result message on success.
 */
using Rendanix.DataAccess.SqlSugar;
using Rendanix.Model;
using Rendanix.Model.Request;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Hub;
using Rendanix.Patient.Request;
using Rendanix.Patient.Service.Hub;
using DotNetCore.CAP;
using Furion.FriendlyException;
using Mapster;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 病人住院信息服务
    /// </summary>
    [Description("病人住院信息服务类")]
    [DisplayName("病人住院信息服务类")]
    public class InpatientService : IInpatientService
    {
        /// <summary>
        /// Used only to resolve ICapPublisher in SyncAsync.
        /// </summary>
        private readonly IServiceProvider _provider;
        private readonly ISqlSugarRepository<Inpatient> _repository;
        /// <summary>
        /// Typed hub context that lets this service push to PatientHub clients from outside the
        /// hub.
        /// </summary>
        private readonly IHubContext<PatientHub, IPatientHub> _context;
        private readonly IOnlineTenantService _onlineTenantService;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="repository"></param>
        /// <param name="onlineTenantService"></param>
        /// <param name="context"></param>
        public InpatientService(
            IServiceProvider provider,
            ISqlSugarRepository<Inpatient> repository,
            IOnlineTenantService onlineTenantService,
            IHubContext<PatientHub, IPatientHub> context)
        {
            _provider = provider;
            _repository = repository;
            _onlineTenantService = onlineTenantService;
            _context = context;
        }

        /// <summary>
        /// 设置病人住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual async Task<bool> SetAsync(SetInpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            bool result = false;
            // The natural-key lookup runs only when no Id is given and all four key parts pass
            // HasVal.
            if (request.Id == 0 && request.TenantId.HasVal() && request.OrgId.HasVal() && request.PatientId.HasVal() && request.InHospatilTime.HasVal())
            {
                request.Id = await _repository.AsQueryable().Where(x => x.TenantId == request.TenantId && x.OrgId == request.OrgId && x.PatientId == request.PatientId && x.InHospatilTime == request.InHospatilTime).Select(x => x.Id).FirstAsync(cancellationToken);
            }
            // A given Id that matches no row falls through to insert, and that Id is then kept for
            // the new row.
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
        /// 设置病人住院信息护理级别
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual Task<bool> SetNurseLevelAsync(SetNurseLevelRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // IsDefined rejects numeric values that name no NurseLevel member, for example an
            // integer cast to the enum.
            if (!Enum.IsDefined(typeof(NurseLevel), request.NurseLevel)) throw Oops.Oh(ErrorCode.y1003);
            return SetValueAsync(request.Id, x =>
            {
                x.NurseLevel = request.NurseLevel;
                // NurseLevelValue is written only when it passes HasVal, so an empty value leaves
                // the stored one unchanged.
                if (request.NurseLevelValue.HasVal()) x.NurseLevelValue = request.NurseLevelValue;
            }, cancellationToken);
        }

        /// <summary>
        /// 设置病人住院信息病情状态
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual Task<bool> SetPathosisStatusAsync(SetPathosisStatusRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            if (!Enum.IsDefined(typeof(PathosisStatus), request.PathosisStatus)) throw Oops.Oh(ErrorCode.y1003);
            return SetValueAsync(request.Id, x => { x.PathosisStatus = request.PathosisStatus; }, cancellationToken);
        }

        /// <summary>
        /// 设置病人住院信息贫困户类别
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual Task<bool> SetPatientTypeAsync(SetPatientTypeRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            if (!Enum.IsDefined(typeof(PatientType), request.PatientType)) throw Oops.Oh(ErrorCode.y1003);
            return SetValueAsync(request.Id, x => { x.PatientType = request.PatientType; }, cancellationToken);
        }

        /// <summary>
        /// 同步病人住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual async Task<bool> SyncAsync(SyncRequest<SetInpatientRequest> request, CancellationToken cancellationToken = default)
        {
            // Starts as a failure and is published only if it later becomes Success.
            var result = SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
            // A delete message with a BusinessId soft-deletes that record; DeleteAsync throws
            // s1003 when the record is missing, so that exception leaves SyncAsync.
            if (request.IsDeleted && request.BusinessId > 0)
            {
                result = await DeleteAsync(new KeyInpatientRequest { Id = request.BusinessId }, cancellationToken) ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
            }
            else if (request.Data.HasVal())
            {
                if (request.BusinessId > 0)
                {
                    // BusinessId is this service's own record Id, so when the sender already knows
                    // it, it replaces the Id carried in the data.
                    request.Data.Id = request.BusinessId;
                }

                // The natural key is checked even when BusinessId was set, and a match overrides
                // the Id, so the key wins over BusinessId.
                var any = request.Data.TenantId.HasVal() && request.Data.OrgId.HasVal() && request.Data.PatientId.HasVal() && request.Data.InHospatilTime.HasVal() ? await _repository.IsAnyAsync(x => x.TenantId == request.Data.TenantId && x.OrgId == request.Data.OrgId && x.PatientId == request.Data.PatientId && x.InHospatilTime == request.Data.InHospatilTime, cancellationToken) : false;
                if (any)
                {
                    request.Data.Id = await _repository.AsQueryable().Where(x => x.TenantId == request.Data.TenantId && x.OrgId == request.Data.OrgId && x.PatientId == request.Data.PatientId && x.InHospatilTime == request.Data.InHospatilTime).Select(x => x.Id).FirstAsync(cancellationToken);
                    if (request.Data.Id > 0)
                    {
                        request.BusinessId = request.Data.Id;
                    }
                }

                // Whatever Id remains decides update versus insert, as in SetAsync.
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
                        // The inserted record's Id becomes BusinessId, so the published result
                        // carries it.
                        request.BusinessId = addResult.Id;
                    }
                    result = addResult.IsOK ? SyncResult.Success(request.TableName, request.Id, request.BusinessId) : SyncResult.Fail(request.TableName, request.Id, request.BusinessId);
                }
            }
            // Only a successful sync that names a ResultEventId publishes and returns true; every
            // other outcome returns false and sends nothing.
            if (result != null && result.SyncStatus == SyncStatus.Success && !string.IsNullOrWhiteSpace(request.ResultEventId))
            {
                // ResultEventId is the CAP message name, and the SyncResult is its body.
                await _provider.GetService<ICapPublisher>()?.PublishAsync(request.ResultEventId, result, cancellationToken: cancellationToken);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除病人住院信息（置为已删除）
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual async Task<bool> DeleteAsync(KeyInpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // A missing record raises s1003 instead of returning false.
            var entity = await _repository.AsQueryable().FirstAsync(x => x.Id == request.Id, cancellationToken);
            if (!entity.HasVal())
            {
                throw Oops.Oh(ErrorCode.s1003);
            }
            entity.IsDeleted = true;
            // The whole entity is written back with IsDeleted set, and AsUpdateable also stamps
            // ModifyTime when the entity has it.
            return await _repository.AsUpdateable(entity).ExecuteCommandAsync(cancellationToken) > 0;
        }

        #region private method

        /// <summary>
        /// 改写单条住院信息的值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="setValue"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<bool> SetValueAsync(long id, Action<Inpatient> setValue, CancellationToken cancellationToken)
        {
            // Starts as true, so an Id that matches no row returns true without any write.
            var result = true;
            var entity = await _repository.AsQueryable().FirstAsync(x => x.Id == id, cancellationToken);
            if (entity.HasVal())
            {
                result = await _repository.AsUpdateable(entity)
                    .ReSetValue(setValue)
                    .IgnoreColumns(true, false, false)
                    .ExecuteCommandAsync(cancellationToken) > 0;
            }
            return result;
        }

        /// <summary>
        /// 增加住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<(bool IsOK, long Id)> AddAsync(SetInpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // Mapster copies members by name, Id included, so a nonzero request Id is kept by
            // InsertAsync and 0 gets a generated one.
            var entity = request.Adapt<Inpatient>();
            bool result = false;
            if (entity.HasVal())
            {
                if (await _repository.InsertAsync(entity, cancellationToken))
                {
                    // InsertAsync writes a generated Id back onto this same entity, so a positive
                    // Id confirms that the row has its key.
                    result = entity.Id > 0;
                }
            }
            if (result)
            {
                //更新病人通知消息
                string groupName = $"{PatientHub.GROUP_ONLINE}{entity.TenantId}";
                // The notice is recomputed for the whole tenant and sent only to that tenant's
                // online group, and only after an insert, never after an update.
                var res = await _onlineTenantService.GetNoticeAsync(entity.TenantId, cancellationToken);
                await _context.Clients.Groups(groupName).NoticeAsync(res, cancellationToken);
            }
            // Failure always reports Id 0, never a partly set Id.
            return (result, result ? entity.Id : 0);
        }

        /// <summary>
        /// 编辑住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<bool> UpdateAsync(SetInpatientRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null) throw Oops.Oh(ErrorCode.unvalidated);
            // The update is built from the request, not from the stored row, so mapped columns
            // take the request's values, subject to IgnoreColumns.
            var entity = request.Adapt<Inpatient>();
            bool result = false;
            if (entity.HasVal())
            {
                result = await _repository.AsUpdateable(entity)
                    .IgnoreColumns(true, false, false)
                    .ExecuteCommandAsync(cancellationToken) > 0;
            }
            return result;
        }
        #endregion
    }
}
